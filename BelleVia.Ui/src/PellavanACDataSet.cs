using System.Data;
using System.Data.SqlServerCe;

namespace BelleVia
{
    /// <summary>
    /// The typed DataSet of the local database as the screens use it: only the ca_evento table,
    /// which ConfigForm binds.
    /// </summary>
    public class PellavanACDataSet : DataSet
    {
        public PellavanACDataSet()
        {
            DataSetName = "PellavanACDataSet";
            DataTable ca_evento = Tables.Add("ca_evento");
            ca_evento.Columns.Add("idEvento", typeof(int));
            ca_evento.Columns.Add("idSesion", typeof(int));
            ca_evento.Columns.Add("fechaSesion", typeof(string));
            ca_evento.Columns.Add("tituloEvento", typeof(string));
            ca_evento.Columns.Add("nombreSesion", typeof(string));
        }
    }
}

namespace BelleVia.PellavanACDataSetTableAdapters
{
    /// <summary>
    /// The screens take their database connection string from here; it names the same file
    /// SyncDB opens.
    /// </summary>
    public class ca_eventoTableAdapter
    {
        private readonly SqlCeConnection _connection =
            new SqlCeConnection("Data source=" + Utils.ApplicationPath + "\\PellavanAC.sdf;Password=some-pass11;Persist Security Info=True");

        public bool ClearBeforeFill { get; set; }

        public SqlCeConnection Connection
        {
            get { return _connection; }
        }
    }
}
