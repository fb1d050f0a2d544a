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

        // Used only by the earlier screens and helpers of the BelleVia exe.
        public const string PRE = "PRE", PRE2 = "PRE2", PRO = "PRO", INT = "INT";
        public const string Validate = "validate", Events_search = "eventsSearch", Update_tickets = "updateTickets";
        public const string Text_plain = "text/plain", OK = "OK", Hyphen = "-";
        public const string FormatoFecha = "yyyy-MM-dd'T'HH:mm:ss", FechaEnvio = "fechaEnvio", FechaRecepcion = "fechaRecepcion";
        public const string Tabla_evento = "ca_evento", Tabla_localidad = "ca_localidad", Tabla_puntoAcceso = "ca_puntoAcceso", Tabla_registro = "ca_registro";
        public const string Campo_idEvento = "idEvento", Campo_idSesion = "idSesion", Campo_tituloEvento = "tituloEvento";
        public const string Campo_nombreSesion = "nombreSesion", Campo_fechaSesion = "fechaSesion", Campo_idPuntoAcceso = "idPuntoAcceso";
        public const string Campo_nombre = "nombre", Campo_idLocalidad = "idLocalidad", Campo_estado = "estado";
        public const string Campo_fechaActualizacion = "fechaActualizacion", Campo_fecha = "fecha";
        public const string InsertSeat = "INSERT INTO ca_localidad (idLocalidad, idPuntoAcceso, idEvento, idSesion, idPromocion, idDescuento, nombreSector, fila, columna, estado, fechaActualizacion, terminalAct, updateR2) VALUES (@idLocalidad, @idPuntoAcceso, @idEvento, @idSesion, @idPromocion, @idDescuento, @nombreSector, @fila, @columna, @estado, @fechaActualizacion, @terminalAct, @updateR2)";

        /// <summary>The terminal id, as the device service finds it.</summary>
        public static string getDeviceId() { return new DeviceService().getDeviceId(); }

        public static string getNumericDeviceId(string idTerminal) { return new DeviceService().getNumericDeviceId(idTerminal); }
    }
}
