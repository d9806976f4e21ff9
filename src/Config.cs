/*
 * Edits the program's configuration, held in three typed datasets passed in by the caller.
 * DataSetConfig holds the accounts (Utenti) and general settings (Impostazioni),
 * DataSetConfigQuaderno holds the doctor and studio lookup tables, and DataSetConfigLocale holds
 * the server path. The constructor points the designer's binding sources at these shared
 * instances, so grid and checkbox edits land directly in the caller's data. Salva writes
 * DataSetConfig and the local dataset to their files; Annulla drops unsaved edits by rereading
 * DataSetConfig from its file. Two radio buttons switch the grid between a calendar column set and
 * a contacts column set, and also change what a row double-click toggles.
 */
using Google.Apis.Services;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static AgendaSync.DataSetConfig;

namespace AgendaSync
{
    public partial class Config : Form
    {
        /// <summary>
        /// True while the appointments view is selected. The radio handlers set it, and the
        /// double-click handler reads it to decide whether to flip attivo or esporta.
        /// </summary>
        bool isViewCalendar = true;
        /// <summary>
        /// Holds the row being built inside the auto-fill loop; nothing else reads it.
        /// </summary>
        UtentiRow utente;
        /// <summary>
        /// The comma-separated parts of a doctor's colour, reused on each pass of the auto-fill
        /// loop.
        /// </summary>
        string[] rgb;


        /// <summary>
        /// Replaces the designer-created dataset fields with the caller's instances and rebinds the
        /// sources to them, so nothing edited here is a private copy.
        /// </summary>
        public Config(DataSetConfig dataSetConfig, DataSetConfigQuaderno dataSetConfigQuaderno, DataSetConfigLocale dsConfigLocal)
        {
            InitializeComponent();
            // The title shows the executing assembly's version.
            this.Text = "Configurazioni - Ver. " + typeof(Config).Assembly.GetName().Version.ToString();
            // The sync interval, the calendar-pass counter and the autostart option can be edited
            // only when Program.isAutomatico is true.
            chkAutoSincro.Enabled = txtSecondi.Enabled = numPassaggiCal.Enabled = Program.isAutomatico;
            this.dataSetConfig = dataSetConfig;
            this.dataSetConfigQuaderno1 = dataSetConfigQuaderno;
            this.dataSetConfigLocale1 = dsConfigLocal;
            impostazioniBindingSource.DataSource = dataSetConfig.Impostazioni;
            utentiBindingSource.DataSource = dataSetConfig.Utenti;
            mediciBindingSource.DataSource = dataSetConfigQuaderno1;
            studiBindingSource.DataSource = dataSetConfigQuaderno1;
            // The path box is not data-bound, so it is filled by hand here and copied back only on
            // save. First() throws if Configurazioni has no rows.
            txtPercorso.Text = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;
        }

        private void Config_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// FormUtente gets the same three flags and index that the edit and duplicate buttons send,
        /// but with only the first flag set and index 0.
        /// </summary>
        private void btnNuovo_Click(object sender, EventArgs e)
        {
            FormUtente f = new FormUtente(dataSetConfig, dataSetConfigQuaderno1,true, false, false, 0);
            f.ShowDialog();
        }

        private void btnModifica_Click(object sender, EventArgs e)
        {
            if (utentiDataGridView.SelectedRows.Count > 0)
            {
                // Passes the selected row's position in the grid, not its position in Utenti.
                int index = utentiDataGridView.SelectedRows[0].Index;
                FormUtente f = new FormUtente(dataSetConfig, dataSetConfigQuaderno1, false, true, false, index);
                f.ShowDialog();
            }
        }

        private void btnDuplica_Click(object sender, EventArgs e)
        {
            if (utentiDataGridView.SelectedRows.Count > 0)
            {
                // The copy reads its source by position in Utenti, which a sorted grid does not keep.
                int index = dataSetConfig.Utenti.Rows.IndexOf(((DataRowView)utentiDataGridView.SelectedRows[0].DataBoundItem).Row);
                FormUtente f = new FormUtente(dataSetConfig, dataSetConfigQuaderno1, false, false, true, index);
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Deletes the current row of the binding source. With single full-row selection, that is
        /// the selected account.
        /// </summary>
        private void btnElimina_Click(object sender, EventArgs e)
        {
            if (utentiDataGridView.SelectedRows.Count > 0)
            {
                if (MessageBox.Show("Sei sicuro di voler cancellare l'account selezionato?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        utentiBindingSource.RemoveCurrent();
                        // Writes the whole DataSetConfig at once, so any other unsaved edits are
                        // saved too, and Annulla can no longer bring the row back. If the write
                        // fails, the row is gone only in memory, and Annulla restores it from the
                        // file.
                        dataSetConfig.WriteXml(Program.fileConfig);
                        // Refreshes the grid after the removal.
                        utentiBindingSource.ResetBindings(false);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Errore scrittura xml! " + ex.Message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Discards every in-memory change since the last write by reloading from the file, then
        /// closes. The designer also makes this the form's CancelButton, so Esc takes the same
        /// path.
        /// </summary>
        private void btnChiudi_Click(object sender, EventArgs e)
        {
            RicaricoConfigurazioni();
            Close();
        }

        /// <summary>
        /// Does nothing when the config file is missing, and then unsaved edits stay in memory.
        /// </summary>
        void RicaricoConfigurazioni()
        {
            if (File.Exists(Program.fileConfig))
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Clear runs before ReadXml, so the rows are not merged with the reloaded
                    // ones. If the read then fails, the dataset keeps only what ReadXml loaded
                    // before failing.
                    dataSetConfig.Clear();
                    this.dataSetConfig.ReadXml(Program.fileConfig);
                }
                catch (Exception exRead)
                {
                    MessageBox.Show("Errore lettura file di configurazione! " + exRead.Message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Closes the form whatever the outcome. When validation finds errors, the message is
        /// shown, nothing is written, and the edits stay only in memory.
        /// </summary>
        private void btnSalva_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Commits the value still being edited in a bound control into the Impostazioni
                // row before the error check and the write. Mono's EndEdit does not pull the
                // controls' values (nor do its spin arrows validate), so each binding writes its own.
                foreach (Binding b in impostazioniBindingSource.CurrencyManager.Bindings) b.WriteValue();
                impostazioniBindingSource.EndEdit();

                // HasErrors covers every table in the dataset, while the message built by
                // GetErrors lists only Impostazioni.
                if (!dataSetConfig.HasErrors)
                {
                    dataSetConfig.WriteXml(Program.fileConfig);
                    // The path is copied into the local dataset only here, on the success branch,
                    // just before that dataset is written.
                    dataSetConfigLocale1.Configurazioni.First().PercorsoServer = txtPercorso.Text;
                    dataSetConfigLocale1.WriteXml(Program.fileConfigLocal);
                }
                else
                {
                    MessageBox.Show(GetErrors(), "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Pushes the row values back to the bound controls, for example after a row error
                // leaves them differing.
                impostazioniBindingSource.ResetBindings(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore scrittura xml! " + ex.Message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;

            Close();
        }

        /// <summary>
        /// Joins the RowError of each Impostazioni row that has errors, one per line. An error in
        /// any other table yields an empty string.
        /// </summary>
        string GetErrors()
        {
            string errors = "";
            foreach (DataRow r in dataSetConfig.Impostazioni.Rows)
            {
                if (r.HasErrors)
                {
                    errors += r.RowError;
                    errors += Environment.NewLine;
                }
            }
            return errors;
        }

        /// <summary>
        /// Opens at the current path when one is set. A chosen folder that exists is stored with a
        /// trailing backslash, so "C:\Q" becomes "C:\Q\".
        /// </summary>
        private void btnPercorso_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtPercorso.Text))
            {
                folderBrowserDialog1.SelectedPath = txtPercorso.Text;
            }
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                if (Directory.Exists(folderBrowserDialog1.SelectedPath))
                {
                    txtPercorso.Text = folderBrowserDialog1.SelectedPath.EndsWith("\\") ? folderBrowserDialog1.SelectedPath : folderBrowserDialog1.SelectedPath + "\\";
                }
            }
            // This check runs even when the dialog is cancelled. Both paths go through
            // NormalizePath before comparing, so spelling differences it removes do not count.
            if (GUtils.NormalizePath(txtPercorso.Text) != GUtils.NormalizePath(Program.pathServer))
            {
                if (MessageBox.Show(this, "Il percorso specificato è differente dal percorso del server, sei sicuro?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Confirming a path that differs from the server path sets storico on the
                    // first Impostazioni row. Answering No leaves storico unchanged.
                    dataSetConfig.Impostazioni.First().storico = true;
                    return;
                }
            }
            else if (MessageBox.Show(this, "Il percorso specificato corrisponde al percorso del server, sei sicuro?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Confirming the server path clears storico.
                dataSetConfig.Impostazioni.First().storico = false;
            }
        }

        private void utentiDataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex is -1 for a header double-click. The account is the row the grid shows there,
            // which a sort or a deletion puts at another position in Utenti.
            if (e.RowIndex >= 0)
                if (utentiDataGridView.Rows[e.RowIndex] != null)
                    if (utentiDataGridView.Rows[e.RowIndex].Selected)
                    {
                        // Reaches the typed Utenti row through the grid row's DataRowView, so the
                        // toggle hits the account shown.
                        var riga = (UtentiRow)((DataRowView)utentiDataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                        // In the calendar view attivo is flipped. In the contacts view a null
                        // esporta counts as false, so the first double-click sets it to true.
                        if (isViewCalendar)
                            riga.attivo = !riga.attivo;
                        else
                            riga.esporta = !riga.IsesportaNull() ? !riga.esporta : true;
                    }
        }

        /// <summary>
        /// Needs a Google credential and account email from FormEmail, and doctor selections from
        /// FormSelezioneMedici, which marks rows through AGENDAMEDICI.selezione.
        /// </summary>
        private void btnAutoCompila_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Questa procedura permette di selezionare i dottori presenti in Agenda del Quaderno e creare automaticamente un calendario corrispondente su Google Calendar, sei sicuro?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    FormEmail f = new FormEmail();
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        var service = new Google.Apis.Calendar.v3.CalendarService(new BaseClientService.Initializer()
                        {
                            HttpClientInitializer = f.ReturnCredential,
                            ApplicationName = Program.ApplicationName,
                        });

                        FormSelezioneMedici form = new FormSelezioneMedici(dataSetConfigQuaderno1);
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            foreach (var r in dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.selezione))
                            {
                                Google.Apis.Calendar.v3.Data.Calendar calendar = new Google.Apis.Calendar.v3.Data.Calendar();
                                // The name is built from the trimmed description with spaces
                                // turned into underscores, so "Dr A B" gives "Agenda_Dr_A_B".
                                calendar.Summary = string.Format("Agenda_{0}", r.db_agmedesc.Trim().Replace(" ", "_"));
                                calendar.Description = "Agenda sincronizzata con Quaderno Elettronico";
                                calendar.TimeZone = Program.timeZone;

                                // The calendar is created on Google before its row exists. If a
                                // later step throws, calendars already created stay on Google, and
                                // their rows stay only in memory, because the file is written
                                // after the loop.
                                var calendarInsert = service.Calendars.Insert(calendar).Execute();
                                utente = dataSetConfig.Utenti.NewUtentiRow();
                                utente.attivo = true;
                                utente.calendario = calendar.Summary;
                                utente.idcalendario = calendarInsert.Id;
                                utente.iniziali = false;
                                utente.telefono = false;
                                utente.email = f.ReturnEmail;
                                utente.medico = r.db_code;
                                // A doctor code of 0 gets studio 0; any other code takes the
                                // doctor's own studio code.
                                utente.studio = utente.medico == 0 ? 0 : r.db_agmestcod;
                                dataSetConfig.Utenti.AddUtentiRow(utente);

                                // The doctor colour is stored as decimal "R,G,B"; for example
                                // "255,128,0" becomes "#FF8000". Any other number of parts, or no
                                // colour at all, keeps the default colour, and a non-numeric part
                                // throws and stops the loop.
                                rgb = (r.db_agmecolorargb ?? "").Split(',');
                                if (rgb.Length == 3)
                                {
                                    // Colours are set on the account's calendar-list entry for the
                                    // new id, not on the calendar itself. ColorRgbFormat tells the
                                    // API to accept the hex background and foreground values.
                                    var calList = service.CalendarList.Get(calendarInsert.Id).Execute();
                                    calList.BackgroundColor = string.Format("#{0:X2}{1:X2}{2:X2}", int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
                                    calList.ForegroundColor = "#ffffff";
                                    var clupd = service.CalendarList.Update(calList, calendarInsert.Id);
                                    clupd.ColorRgbFormat = true;
                                    clupd.Execute();
                                }
                            }
                            // The new rows reach the file only when the whole dataset is free of
                            // row errors.
                            if (!dataSetConfig.HasErrors)
                            {
                                dataSetConfig.WriteXml(Program.fileConfig);
                            }
                            else
                            {
                                MessageBox.Show(GetErrors(), "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        Cursor.Current = Cursors.Default;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// RecuperoConfig is given both datasets. The path box is refreshed afterwards because it
        /// is not bound to the local dataset.
        /// </summary>
        private void btnVecchiaVers_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Questa procedura recupera le configurazioni dalla vecchia versione del programma, sei sicuro?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                GUtils.RecuperoConfig(dataSetConfig, dataSetConfigLocale1);
                txtPercorso.Text = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;
            }
        }

        /// <summary>
        /// CheckedChanged fires on both the newly checked and the unchecked button, so only the
        /// checked one acts. Columns are looked up by their designer Name.
        /// </summary>
        private void rBtnAppuntamenti_CheckedChanged(object sender, EventArgs e)
        {
            if (rBtnAppuntamenti.Checked)
            {
                isViewCalendar = true;
                this.BackColor = Color.AliceBlue;
                utentiDataGridView.Columns["colCalendario"].Visible = true;
                utentiDataGridView.Columns["colMedico"].Visible = true;
                utentiDataGridView.Columns["colStudio"].Visible = true;
                utentiDataGridView.Columns["colAttivo"].Visible = true;
                utentiDataGridView.Columns["colGruppo"].Visible = false;
                utentiDataGridView.Columns["colPazienti"].Visible = false;
                utentiDataGridView.Columns["colRubrica"].Visible = false;
                utentiDataGridView.Columns["colFornitori"].Visible = false;
                utentiDataGridView.Columns["colEsporta"].Visible = false;
            }
        }

        /// <summary>
        /// Shows the contacts flags (gruppo, pazienti, rubrica, fornitori, esporta) in place of the
        /// calendar columns, and makes double-click toggle esporta.
        /// </summary>
        private void rBtnContatti_CheckedChanged(object sender, EventArgs e)
        {
            if (rBtnContatti.Checked)
            {
                isViewCalendar = false;
                this.BackColor = Color.Linen;
                utentiDataGridView.Columns["colCalendario"].Visible = false;
                utentiDataGridView.Columns["colMedico"].Visible = false;
                utentiDataGridView.Columns["colStudio"].Visible = false;
                utentiDataGridView.Columns["colAttivo"].Visible = false;
                utentiDataGridView.Columns["colGruppo"].Visible = true;
                utentiDataGridView.Columns["colPazienti"].Visible = true;
                utentiDataGridView.Columns["colRubrica"].Visible = true;
                utentiDataGridView.Columns["colFornitori"].Visible = true;
                utentiDataGridView.Columns["colEsporta"].Visible = true;
            }
        }
    }
}
