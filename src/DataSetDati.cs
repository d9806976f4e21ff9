/*
 * Loads two read-only ODBC tables, PAZIENTI and FORNITOR, into the matching typed tables of
 * DataSetDati. Both adapters follow the same pattern: the caller sets Connection first, and Fill
 * empties the target table, then runs a fixed column list through an OdbcDataAdapter.
 */
namespace AgendaSync.DataSetDatiTableAdapters
{
    using System.Data.Odbc;

    public partial class pazientiTableAdapter
    {
        public OdbcConnection Connection { get; set; }

        public virtual int Fill(DataSetDati.pazientiDataTable dataTable)
        {
            // Clearing first means a repeated Fill replaces the earlier rows instead of adding to
            // them.
            dataTable.Clear();
            // Returns the adapter's count of rows added. If the connection is closed,
            // DbDataAdapter.Fill opens it and closes it again afterwards.
            return new OdbcDataAdapter(new OdbcCommand("SELECT db_code, db_panome, db_patelef, db_paulte1, db_pacellu, db_paulte2, db_paultel, db_paulte3, db_paemail, db_padanas, db_paindir, db_pacitta, db_pacap, db_note FROM PAZIENTI", Connection)).Fill(dataTable);
        }
    }

    public partial class fornitorTableAdapter
    {
        public OdbcConnection Connection { get; set; }

        public virtual int Fill(DataSetDati.fornitorDataTable dataTable)
        {
            dataTable.Clear();
            return new OdbcDataAdapter(new OdbcCommand("SELECT db_code, db_fonome, db_fotelef, db_focellu, db_fofax, db_foemail, db_foindir, db_focitta, db_focap, db_note FROM FORNITOR", Connection)).Fill(dataTable);
        }
    }
}
