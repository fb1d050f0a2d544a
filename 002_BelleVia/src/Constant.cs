namespace BelleVia
{
    /// <summary>
    /// SQL text and line tags shared by the synchronisation, the loaders and the screens.
    /// </summary>
    public class Constant
    {
        public const string SelectBlacklist = "SELECT * FROM ca_localidad WHERE estado = @status AND terminalAct = @terminalAct AND updateR2 = @updateR2";
        public const string SelectByCode = "SELECT * FROM ca_localidad WHERE idLocalidad = @codebar";
        public const string SelectPA = "SELECT * FROM ca_puntoAcceso WHERE idEvento = @idEvento AND idSesion = @idSesion";
        public const string SelectSesionByIds = "SELECT * FROM ca_evento WHERE idEvento = @idEvento AND idSesion = @idSesion";
        public const string SelectEcibyIdSesionEci = "SELECT * FROM ca_eci WHERE idSesionEci = @idSesionEci";
        public const string DeleteEvento = "DELETE FROM ca_evento";
        public const string DeleteLocalidad = "DELETE FROM ca_localidad";
        public const string DeleteDescuento = "DELETE FROM ca_descuento";
        public const string DeletePromocion = "DELETE FROM ca_promocion";
        public const string DeletePuntoAcceso = "DELETE FROM ca_puntoAcceso";
        public const string DeleteRegistro = "DELETE FROM ca_registro";

        /// <summary>
        /// The first field of a line of the server's and the .dat file's format. Each kind of
        /// line has one value under the names every parser reads it by.
        /// </summary>
        public enum LineType
        {
            TR, EV, PA, PR, DE, ST,
            header = TR, evento = EV, puntoAcceso = PA, promocion = PR, descuento = DE, asiento = ST,
            OB = TR, AP = PA, DT = DE
        }
    }
}
