/*
 * Creates a Google calendar named after the trimmed input, in Program.timeZone, on the account of
 * the given email. The server's Id and Summary are then recorded as a new Calendari row in the
 * caller's DataSetConfigQuaderno. The row is only added in memory; this form does not save the
 * dataset.
 */
using System;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Crea un nuovo calendario sull'account e lo aggiunge alla tabella Calendari.
    /// </summary>
    public partial class FormNuovoCalendario : Form
    {
        private readonly string email;
        private readonly DataSetConfigQuaderno dataSetConfigQuaderno;

        /// <summary>
        /// Holds the server-assigned calendar id, and stays null unless creation succeeds.
        /// </summary>
        public string newCalId;

        public FormNuovoCalendario(string email, DataSetConfigQuaderno dataSetConfigQuaderno)
        {
            InitializeComponent();
            this.email = email;
            this.dataSetConfigQuaderno = dataSetConfigQuaderno;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtNome.Text.Trim())) return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var service = GUtils.GetService(email.Trim());
                // When no service is available it returns without a message. The finally block
                // still resets the cursor and the dialog stays open.
                if (service == null) return;
                var calendar = new Google.Apis.Calendar.v3.Data.Calendar();
                calendar.Summary = txtNome.Text.Trim();
                calendar.TimeZone = Program.timeZone;
                // The call blocks the UI thread until Google responds. The returned object
                // replaces the local one, so Id and Summary come from the server.
                calendar = service.Calendars.Insert(calendar).Execute();
                // The row is added only after the server call succeeds, so a failed insert leaves
                // the table unchanged.
                dataSetConfigQuaderno.Calendari.AddCalendariRow(calendar.Id, calendar.Summary);
                newCalId = calendar.Id;
                // Success is reported as DialogResult.Yes, not OK, so callers must test for Yes.
                DialogResult = DialogResult.Yes;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore creazione calendario: " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
