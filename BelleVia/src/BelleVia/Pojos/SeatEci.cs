/*
 * Plain data holder pairing a session id with a second session id and a count.
 */
namespace BelleVia.Pojos
{
    class SeatEci
    {
        public int idSesion
        {
            get;
            set;
        }

        public int idSesionEci
        {
            get;
            set;
        }

        public int count
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves all three values at zero.
        /// </summary>
        public SeatEci()
        { }

        public SeatEci(int idSesion, int idSesionEci, int count)
        {
            this.idSesion = idSesion;
            this.idSesionEci = idSesionEci;
            this.count = count;
        }
    }
}
