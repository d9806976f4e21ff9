using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;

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
            if (string.IsNullOrEmpty(txtEmail.Text.Trim())) return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                UserCredential credential = null;
                using (var stream = new FileStream(Program.pathCredenziali + "credentials.json", FileMode.Open, FileAccess.Read))
                {
                    var t = new Thread(() =>
                    {
                        credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                            GoogleClientSecrets.Load(stream).Secrets,
                            Program.Scopes,
                            txtEmail.Text.Trim(),
                            CancellationToken.None,
                            new FileDataStore(Program.pathCredenziali + "token.json", true)).Result;
                    });
                    t.Start();
                    if (!t.Join(120000))
                    {
                        t.Abort();
                        throw new Exception("Timeout exception..!!!");
                    }
                }
                if (credential == null) throw new Exception("le credenziali non sono valide!");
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
