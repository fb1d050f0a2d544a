/*
 * Writes Seat objects into the SQL Server Compact seat table through a connection that the caller
 * supplies and keeps. One path runs a parameterized insert statement. The other two open the table
 * directly on its primary-key index and write rows by column position: one appends a whole list,
 * and the other updates the row matching a ticket code or else inserts a new one. Every path also
 * stores a flag that is 1 when a seat's status is 8 and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace BelleVia.utils
{
    class WhitelistUpdater
   {

        public static void insertEvent()
        {

        }

        /// <summary>
        /// Binds every Seat field as a named parameter, plus a fixed terminal value of "0". A null
        /// LastUpdate is sent as an empty string. Nothing here looks for an existing row with the
        /// same ticket code first.
        /// </summary>
        public static void insertSeatWithoutSelect(Seat asiento, SqlCeConnection connection)
       {

            using (SqlCeCommand command = new SqlCeCommand(Constant.InsertSeat, connection))
            {

                command.Parameters.AddWithValue("@idLocalidad", asiento.TicketCode);
                command.Parameters.AddWithValue("@idPuntoAcceso", asiento.AccesPointId);
                command.Parameters.AddWithValue("@idEvento", asiento.EventId);
                command.Parameters.AddWithValue("@idSesion", asiento.SessionId);
                command.Parameters.AddWithValue("@idPromocion", asiento.PromotionId);
                command.Parameters.AddWithValue("@idDescuento", asiento.DiscountId);
                command.Parameters.AddWithValue("@nombreSector", asiento.Sector);
                command.Parameters.AddWithValue("@fila", asiento.Row);
                command.Parameters.AddWithValue("@columna", asiento.Column);
                command.Parameters.AddWithValue("@estado", asiento.Status);
                command.Parameters.AddWithValue("@fechaActualizacion", asiento.LastUpdate == null ? "" : asiento.LastUpdate);
                command.Parameters.AddWithValue("@terminalAct", "0");
                command.Parameters.AddWithValue("@updateR2", asiento.Status == 8 ? 1 : 0);

                command.ExecuteNonQuery();
            }

       }

       /// <summary>
       /// Appends each seat as a new row without seeking an existing one. A single record buffer is
       /// reused because SetValues overwrites the twelve values on every pass. On return the
       /// caller's list has been emptied.
       /// </summary>
       public static void insertSeatWithoutSelect(List<Seat> asientos, SqlCeConnection connection)
       {

           SqlCeCommand command = new SqlCeCommand("InsertSeat", connection);

           // TableDirect opens the table named by CommandText directly, so the text given to the
           // constructor is replaced. IndexName is what lets the result set be positioned by key.
           command.CommandType = System.Data.CommandType.TableDirect;
           command.CommandText = Constant.Tabla_localidad;

           command.IndexName = "PK_ca_localidad";

           using (SqlCeResultSet rs = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
           {
               SqlCeUpdatableRecord rec = rs.CreateRecord();

               Int32 backup;

               foreach (Seat asiento in asientos)
               {

                   backup = 0;
                   if (asiento.Status == 8)
                       backup = 1;

                   // SetValues matches values to columns by ordinal, so this order must follow the
                   // table's column order. The twelfth value is the status-8 flag.
                   rec.SetValues(new object[]{
                         asiento.TicketCode, asiento.AccesPointId, asiento.EventId, asiento.SessionId, asiento.PromotionId,
                         asiento.DiscountId, asiento.Sector, asiento.Row, asiento.Column, asiento.Status, asiento.LastUpdate, backup});
                   rs.Insert(rec);

               }

           }

           asientos.Clear();
       }

       /// <summary>
       /// Upserts one seat keyed by ticket code. Seek on the primary-key index looks for the last
       /// row equal to the code: a hit rewrites that row in place, and a miss inserts a new record
       /// with the same twelve values.
       /// </summary>
       public static void insertSeat(Seat asiento, SqlCeConnection connection)

       {

           using (SqlCeCommand command = new SqlCeCommand("InsertSeat", connection))
           {

               command.CommandType = System.Data.CommandType.TableDirect;
               command.CommandText = Constant.Tabla_localidad;

               command.IndexName = "PK_ca_localidad";

               using (SqlCeResultSet rs = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
               {

                   if (rs.Seek(DbSeekOptions.LastEqual, asiento.TicketCode))
                   {

                       // Seek only positions the cursor. Read loads that row so that SetValues and
                       // Update act on it.
                       rs.Read();

                       Int32 backup = 0;
                       if (asiento.Status == 8)
                           backup = 1;

                       rs.SetValues(new object[]{
                              asiento.TicketCode, asiento.AccesPointId, asiento.EventId, asiento.SessionId, asiento.PromotionId,
                              asiento.DiscountId, asiento.Sector, asiento.Row, asiento.Column, asiento.Status, asiento.LastUpdate, backup});

                       rs.Update();

                   }
                   else
                   {

                       SqlCeUpdatableRecord rec = rs.CreateRecord();

                       Int32 backup = 0;
                       if (asiento.Status == 8)
                           backup = 1;

                       rec.SetValues(new object[]{
                          asiento.TicketCode, asiento.AccesPointId, asiento.EventId, asiento.SessionId, asiento.PromotionId,
                          asiento.DiscountId, asiento.Sector, asiento.Row, asiento.Column, asiento.Status, asiento.LastUpdate, backup});
                       rs.Insert(rec);

                   }
               }
           }
       }


        public static void insertRegistry()
        {

        }

    }
}
