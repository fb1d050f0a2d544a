using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using BelleVia.Domain.Entities;

namespace BelleVia.utils
{
    /// <summary>
    /// Bulk load of the tickets downloaded by ConfigForm into ca_localidad.
    /// </summary>
    public static class WhitelistUpdater
    {
        /// <summary>
        /// Inserts every seat through the table directly, without looking the code up first, then
        /// empties the list (ConfigForm fills it again in batches of 1000). All thirteen columns
        /// are written in table order; a null value is stored as NULL. terminalAct stays
        /// empty and updateR2 is 1 for a seat already validated (estado 8).
        /// </summary>
        public static void InsertSeats(List<Seat> asientos, SqlCeConnection connection)
        {
            using (SqlCeCommand command = new SqlCeCommand("ca_localidad", connection))
            {
                command.CommandType = CommandType.TableDirect;

                using (SqlCeResultSet rs = command.ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                {
                    SqlCeUpdatableRecord rec = rs.CreateRecord();
                    foreach (Seat asiento in asientos)
                    {
                        rec.SetValues(
                            asiento.TicketCode, OrNull(asiento.AccesPointId), OrNull(asiento.EventId), OrNull(asiento.SessionId),
                            OrNull(asiento.PromotionId), OrNull(asiento.DiscountId), OrNull(asiento.Sector), OrNull(asiento.Row),
                            OrNull(asiento.Column), OrNull(asiento.Status), OrNull(asiento.LastUpdate), "", asiento.Status == 8 ? 1 : 0);
                        rs.Insert(rec);
                    }
                }
            }
            asientos.Clear();
        }

        /// <summary>A null string or a null int? (boxed to null) becomes a database NULL.</summary>
        private static object OrNull(object value)
        {
            return value ?? DBNull.Value;
        }
    }
}
