/*
 * Creates a Google contact group through the People API, using the trimmed name typed by the user,
 * on the account of the given email. The group's ResourceName and Name are added as a row in the
 * caller's Gruppi table, and both are exposed in public fields. On success the dialog closes with
 * DialogResult.Yes.
 */
using System;
using System.Windows.Forms;
using Google.Apis.PeopleService.v1.Data;

namespace AgendaSync
{
    /// <summary>
    /// Crea un nuovo gruppo di contatti sull'account e lo aggiunge alla tabella Gruppi.
    /// </summary>
    public partial class FormNuovoGruppo : Form
    {
        private readonly string email;
        private readonly DataSetConfigQuaderno dataSetConfigQuaderno;

        /// <summary>
        /// The resource name serves as the group's id. Both fields stay null unless creation
        /// succeeds.
        /// </summary>
        public string idNuovoGruppo;
        public string titoloNuovoGruppo;

        public FormNuovoGruppo(string email, DataSetConfigQuaderno dataSetConfigQuaderno)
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
                var service = GUtils.GetPeopleService(email.Trim());
                // A null People service ends the click without any message, and the dialog stays
                // open.
                if (service == null) return;
                // Only Name is sent. The server assigns ResourceName, and the name it returns is
                // the one stored.
                var gruppo = service.ContactGroups.Create(new CreateContactGroupRequest { ContactGroup = new ContactGroup { Name = txtNome.Text.Trim() } }).Execute();
                // This runs after Execute returns, so a failed API call adds no row.
                dataSetConfigQuaderno.Gruppi.AddGruppiRow(gruppo.ResourceName, gruppo.Name);
                idNuovoGruppo = gruppo.ResourceName;
                titoloNuovoGruppo = gruppo.Name;
                // Yes rather than OK marks success, as in FormNuovoCalendario.
                DialogResult = DialogResult.Yes;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore creazione gruppo di contatti: " + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
