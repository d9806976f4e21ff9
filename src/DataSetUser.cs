/*
 * Extends the generated DataSetUser with two computed appointment properties and with ODBC
 * adapters for appucale, APPUNTA and RUBRICA. db_caid ties an appointment to its calendar link by
 * matching db_xxcode against the appucale rows in the same dataset. So appucale must be filled
 * before db_caid gives anything but an empty string. Every adapter reads through a Connection that
 * the caller must set first.
 */
using System.Linq;

namespace AgendaSync
{
    public partial class DataSetUser
    {
        public partial class appuntaRow
        {
            /// <summary>
            /// Google event id of the appucale link row with the same db_xxcode, or an empty string
            /// when the appointment has no link row (or the row is outside a DataSetUser).
            /// </summary>
            public string db_caid
            {
                get
                {
                    var dataSet = this.Table.DataSet as DataSetUser;
                    if (dataSet == null) return "";
                    // A linear scan runs on every read. If several link rows share a db_xxcode,
                    // the first one wins.
                    var link = dataSet.appucale.FirstOrDefault(x => x.db_xxcode == this.db_xxcode);
                    return link == null ? "" : link.db_caid;
                }
            }

            /// <summary>The appointment's doctor (db_apmedic) as an int.</summary>
            public int db_medicoxx
            {
                get { return (int)this.db_apmedic; }
            }
        }
    }
}

namespace AgendaSync.DataSetUserTableAdapters
{
    using System.Data.Odbc;

    public partial class appucaleTableAdapter
    {
        public OdbcConnection Connection { get; set; }

        public virtual int Fill(DataSetUser.appucaleDataTable dataTable)
        {
            dataTable.Clear();
            // SELECT * maps result columns to the typed table's columns by name.
            return new OdbcDataAdapter(new OdbcCommand("SELECT * FROM appucale", Connection)).Fill(dataTable);
        }
    }

    public partial class appuntaTableAdapter
    {
        public OdbcConnection Connection { get; set; }

        public virtual DataSetUser.appuntaDataTable GetDataByXXCode(string db_xxcode)
        {
            // ODBC uses positional ? markers, so the parameter's name is ignored and only its
            // order counts.
            var command = new OdbcCommand("SELECT * FROM APPUNTA WHERE db_xxcode = ?", Connection);
            command.Parameters.Add("db_xxcode", OdbcType.Char).Value = db_xxcode;
            // The table is new and belongs to no DataSetUser. On its rows db_caid therefore always
            // returns an empty string until the table is merged into a dataset.
            var dataTable = new DataSetUser.appuntaDataTable();
            new OdbcDataAdapter(command).Fill(dataTable);
            return dataTable;
        }
    }

    public partial class rubricaTableAdapter
    {
        public OdbcConnection Connection { get; set; }

        public virtual int Fill(DataSetUser.rubricaDataTable dataTable)
        {
            dataTable.Clear();
            // Like the other Fill methods, it clears the table first and returns the number of
            // rows loaded.
            return new OdbcDataAdapter(new OdbcCommand("SELECT db_runome, db_rutelef, db_ru2tele, db_ru3tele, db_rufax, db_ruemail, db_ruindir, db_rucitta, db_rucap, db_note FROM RUBRICA", Connection)).Fill(dataTable);
        }
    }
}
