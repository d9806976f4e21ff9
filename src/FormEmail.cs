/*
 * A modal dialog asks for a Gmail address and, on OK, authorizes it through GUtils.Autorizza with
 * Program.Scopes and "token.json". On success it publishes the trimmed address and the credential,
 * then closes with DialogResult.OK. Any failure shows a message box and leaves the dialog open for
 * another try.
 */
using System;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;

namespace AgendaSync
{
    /// <summary>
    /// Chiede l'indirizzo gmail e ne esegue l'accesso a Google Calendar come GUtils.GetService.
    /// </summary>
    public partial class FormEmail : Form
    {
        public string ReturnEmail { get; private set; }
        public UserCredential ReturnCredential { get; private set; }

        public FormEmail()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only input is ignored silently and the dialog stays open.
            if (string.IsNullOrEmpty(txtEmail.Text.Trim())) return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var credential = GUtils.Autorizza(txtEmail.Text.Trim(), Program.Scopes, "token.json");
                // A null credential is turned into an exception, so it takes the same message-box
                // path as a thrown error.
                if (credential == null) throw new Exception("le credenziali non sono valide!");
                // Both results are assigned only after authorization succeeds, so after Annulla
                // they stay null.
                ReturnEmail = txtEmail.Text.Trim();
                ReturnCredential = credential;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore di accesso al servizio Google Calendar: " + Environment.NewLine + ex.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
