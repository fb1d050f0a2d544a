/*
 * Groups the lists of access points, events, promotions, discounts and seats that make up one
 * file's content, each behind a plain get/set property. None of the lists is created here, so each
 * one stays null until a caller assigns it.
 */
using System.Collections.Generic;
using BelleVia.Domain.Entities;

namespace BelleVia.Domain
{
    public class FileContent
    {
        private List<AccessPoint> puntosAcceso;

        public List<AccessPoint> PuntosAcceso
        {
            get { return puntosAcceso; }
            set { puntosAcceso = value; }
        }

        private List<Event> eventos;

        public List<Event> Eventos
        {
            get { return eventos; }
            set { eventos = value; }
        }

        private List<Promotion> promociones;

        public List<Promotion> Promociones
        {
            get { return promociones; }
            set { promociones = value; }
        }

        private List<Discount> descuentos;

        public List<Discount> Descuentos
        {
            get { return descuentos; }
            set { descuentos = value; }
        }

        /// <summary>
        /// Holds Seat entities, each mapped to a row of the ca_localidad table.
        /// </summary>
        private List<Seat> asientos;

        public List<Seat> Asientos
        {
            get { return asientos; }
            set { asientos = value; }
        }
    }
}
