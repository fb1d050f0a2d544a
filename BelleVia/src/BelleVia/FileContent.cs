/*
 * Bundles the five lists read together (events, access points, promotions, discounts and seats)
 * into one object passed around as a unit.
 */
using System.Collections.Generic;

namespace BelleVia
{
    class FileContent
    {

        /// <summary>
        /// These empty-list initializers are always overwritten by the constructor, so each
        /// property holds exactly what was passed in, null included.
        /// </summary>
        private List<AccessPoint> puntosAcceso = new List<AccessPoint>();
        private List<Event> eventos = new List<Event>();
        private List<Promotion> promociones = new List<Promotion>();
        private List<Discount> descuentos = new List<Discount>();
        private List<Seat> asientos = new List<Seat>();

        //CONSTRUCTOR
        public FileContent(List<Event> eventos, List<AccessPoint> puntosAcceso, List<Promotion> promociones, List<Discount> descuentos, List<Seat> asientos)
        {
            // Lists are stored by reference, not copied, so later changes by the caller show
            // through here; note the parameter order starts with events, not access points.
            Eventos = eventos;
            PuntosAcceso = puntosAcceso;
            Promociones = promociones; 
            Descuentos = descuentos;
            Asientos = asientos;
        }

        //Puntos de Acceso
        public List<AccessPoint> PuntosAcceso
        {
            get { return puntosAcceso; }
            set { puntosAcceso = value; }
        }

        //Eventos
        public List<Event> Eventos
        {
            get { return eventos; }
            set { eventos = value; }
        }

        //Promociones
        public List<Promotion> Promociones
        {
            get { return promociones; }
            set { promociones = value; }
        }

        //Descuentos
        public List<Discount> Descuentos
        {
            get { return descuentos; }
            set { descuentos = value; }
        }

        //Asientos
        public List<Seat> Asientos
        {
            get { return asientos; }
            set { asientos = value; }
        }
    }
}
