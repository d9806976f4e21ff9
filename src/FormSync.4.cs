/*
 * Writes a Google Calendar event's changes back into the local appucale table through ODBC, paces
 * Google API calls, handles the tray icon and window visibility, and runs the contacts export on a
 * background worker. The export starts in btnContatti_Click, which checks for an internet
 * connection and that no worker is running. BgWorkerContatti_DoWork then loads the local contacts
 * and, for each user flagged for export, opens a People service, searches the Google group and
 * exports to it. Progress text reaches the UI through ReportProgress and
 * BgWorkerContatti_ProgressChanged, and BgWorkerContatti_RunWorkerCompleted resets the UI and, in
 * manual mode, reports the outcome. The connection, command, query builder, counters and syncError
 * are form fields shared between these methods.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Util.Store;
using System.Threading;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Data;
using System.Data.Odbc;
using AgendaSync.Reports;
using System.Drawing;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using System.Net.Mail;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        // procedura di aggiornamento online appuntament - scarico quaderno elettronico
        [HandleProcessCorruptedStateExceptions]
        private void AggiornoAppucaleModificheOnline(DataSetConfig.UtentiRow uteRow, DataSetUser.appucaleRow appucale, Event evento, string request)
        {
            // The connection is stored in the form field odbcConnectionUser, and the using block
            // disposes it when the method exits, including when a catch block rethrows.
            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                try
                {
                    // traduco le note dal remoto
                    note = evento.Description != null ? GUtils.SanificaPerDbf(evento.Description) : "";
                    // RemoveEmptyEntries means an empty description yields no pieces, so the else
                    // branch below writes note itself. The first piece goes into the main UPDATE,
                    // and each further piece is appended by its own statement further down.
                    noteArray = note.Split(new String[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);
                    qry = new StringBuilder("UPDATE appucale SET ");
                    // State rule: a row with db_stato 9 becomes 4. Otherwise the state takes the
                    // absolute value of db_operaqu, so db_operaqu -2 gives db_stato 2. db_operaqu
                    // is then cleared to 0.
                    qry.Append(" db_stato  = " + (!appucale.Isdb_statoNull() && appucale.db_stato == 9 ? "4" : Convert.ToInt32(Math.Abs(appucale.db_operaqu)).ToString()) + " , ");
                    qry.Append(" db_operaqu  = 0 ,");
                    qry.Append(" db_cadescr = '" + (evento.Summary != null ? GUtils.SanificaPerDbf(evento.Summary) : "") + "' , ");
                    if (noteArray.Length > 0)
                        qry.Append(" db_casumma = '" + noteArray[0] + "' , ");
                    else
                        qry.Append(" db_casumma = '" + note + "' , ");
                    // ODBC placeholders are positional, so the conditions that add a ? here must
                    // match the conditions that add parameters below, in the same order: id,
                    // organizer email, start date, created, updated, request, code.
                    qry.Append(" db_caid = ? , ");
                    if (evento.Organizer != null && evento.Organizer.Email != null)
                        qry.Append(" db_caidcal = ? , ");
                    qry.Append(" db_caseque = " + (evento.Sequence.HasValue ? evento.Sequence.Value : 0) + " , ");
                    qry.Append(" db_capixel = " + CercaPixel(uteRow, evento, true) + " , ");
                    if (evento.Start.DateTime.HasValue)
                    {
                        qry.Append(" db_cadata = ? , ");
                        // Formatting with a literal comma and then replacing it gives an
                        // hours.minutes number, so 14:05 is written as 14.05.
                        qry.Append(" db_caorein = " + evento.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
                    }
                    else if (evento.Start.Date != null)
                    {
                        // An all-day event, which has only Start.Date, gets a fixed start and end
                        // time of 8.00.
                        qry.Append(" db_cadata = ? , ");
                        qry.Append(" db_caorein = 8.00 , ");
                        qry.Append(" db_caoreou = 8.00 , ");
                    }
                    if (evento.End.DateTime.HasValue)
                        qry.Append(" db_caoreou = " + evento.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
                    if (evento.Created.HasValue)
                        qry.Append(" db_cacreat = ? , ");
                    if (evento.Updated.HasValue)
                        qry.Append(" db_caupdat = ? , ");
                    // Every clause above ends with a comma, and this is why db_respons must stay
                    // last: it is the only column written without a trailing comma.
                    qry.Append(" db_request  = ?, ");
                    qry.Append(" db_respons  = 'OK' ");
                    qry.Append(" WHERE db_xxcode = ? ; ");

                    // scrivo su appucale per aggiornarlo lato locale
                    if (noteArray.Length > 1)
                    {
                        // aggiorno la query con il resto delle note
                        for (i = 1; i < noteArray.Length; i++)
                        {
                            // Each extra piece of the notes is concatenated onto db_casumma by a
                            // separate UPDATE in the same command text. A description split into
                            // three pieces therefore produces two extra statements, each needing
                            // its own code parameter.
                            qry.Append(" UPDATE appucale SET  ");
                            qry.Append(" db_casumma = db_casumma + '" + noteArray[i] + "' ");
                            qry.Append(" WHERE db_xxcode = ?; ");
                        }
                    }
                    // The whole batch of statements runs as one text command, and the connection
                    // is opened only just before it executes.
                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                    odbcCmd.CommandType = CommandType.Text;
                    odbcCmd.Parameters.Add("@id", OdbcType.VarChar).Value = evento.Id ?? "";
                    if (evento.Organizer != null && evento.Organizer.Email != null)
                        odbcCmd.Parameters.Add("@cal", OdbcType.VarChar).Value = evento.Organizer.Email.Trim();
                    // gestisco qui le conversioni data
                    if (evento.Start.DateTime.HasValue)
                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = evento.Start.DateTime.Value.Date;
                    else if (evento.Start.Date != null)
                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = evento.Start.Date;
                    if (evento.Created.HasValue)
                        odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = evento.Created.Value;
                    if (evento.Updated.HasValue)
                        odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = evento.Updated.Value;
                    odbcCmd.Parameters.Add("@req", OdbcType.VarChar).Value = request ?? "";
                    // The main code parameter follows @req to match the placeholder order. The
                    // loop then adds one more copy of db_xxcode per extra notes statement, so
                    // three note pieces add @code1 and @code2.
                    odbcCmd.Parameters.Add("@code", OdbcType.VarChar).Value = appucale.db_xxcode;
                    for (int n = 1; n < noteArray.Length; n++)
                        odbcCmd.Parameters.Add("@code" + n, OdbcType.VarChar).Value = appucale.db_xxcode;

                    // scrivo l'appuntamento sul database lato locale
                    odbcConnectionUser.Open();
                    odbcCmd.ExecuteNonQuery();
                }
                catch (AccessViolationException ex)
                {
                    // Because the method carries HandleProcessCorruptedStateExceptions, an access
                    // violation raised in the ODBC driver reaches this catch. It is logged with
                    // the query text and rethrown as a plain Exception carrying only the message.
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    throw new Exception(ex.Message);
                }
                catch (Exception e)
                {
                    // Any other failure is logged with the built query and rethrown, so
                    // ultimoUpload below advances only after a successful write. It then keeps the
                    // later of its current value and the event's Updated time.
                    Program.logger.Error("Errore DB: " + e.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    throw e;
                }
                // aggiorno la data di ultimo upload
                if (evento.Updated.HasValue)
                    ultimoUpload = DateTime.Compare(evento.Updated.Value, ultimoUpload) > 0 ? evento.Updated.Value : ultimoUpload;
            }
        }

        /// <summary>
        /// The sync timer is stopped before the report dialog is shown modally over dataSetLog1,
        /// and it is not restarted here. A failure opening the report goes to a message box, not
        /// the log.
        /// </summary>
        private void btnStampa_Click(object sender, EventArgs e)
        {
            timerSync.Stop();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                FormReport formReport = new FormReport(this.dataSetLog1);
                formReport.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore stampa risultati: " + ex.Message, "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnStopSync_Click(object sender, EventArgs e)
        {
            // Cancellation is requested at most once, and only while the calendar worker runs;
            // bgWorkerContatti is not affected. The worker itself has to observe
            // CancellationPending to stop.
            if (bgWorker.IsBusy && !bgWorker.CancellationPending)
                bgWorker.CancelAsync();
        }

        /// <summary>
        /// The caller keeps the counter and the block start between calls through ref. The counter
        /// is incremented first, so the tenth call trips the check. If those calls came within one
        /// second of inizioBlocco, the thread sleeps for the fixed Program.opPerSecQuota, and then
        /// the window restarts from now. For example, ten calls in 400 ms cause one pause, while
        /// ten calls over 1.5 s do not.
        /// </summary>
        private void ControlloQuota(ref int richiesteAlSecondo, ref DateTime inizioBlocco)
        {
            // controllo la quota utenze di max 10 richieste al secondo
            richiesteAlSecondo++;
            if (richiesteAlSecondo > 9)
            {
                if ((DateTime.Now - inizioBlocco).TotalMilliseconds < 1000)
                    Thread.Sleep(Program.opPerSecQuota);
                richiesteAlSecondo = 0;
                inizioBlocco = DateTime.Now;
            }
        }

        /// <summary>
        /// Works like ControlloQuota with smaller batches. For writes, the third call checks a 2000
        /// ms window; for reads, the fifth call checks a 4000 ms window. In both cases the pause is
        /// the fixed Program.opPerSecQuota, and the counter and window restart afterwards.
        /// </summary>
        private void ControlloQuotaPeople(ref int richiesteAlSecondo, ref DateTime inizioBlocco, Boolean write)
        {
            // controllo la quota utenze di max 5 richieste (scrittura) e 10 (lettura) caos sonito google a secondo
            richiesteAlSecondo++;
            if (write)
            {
                if (richiesteAlSecondo > 2)
                {
                    if ((DateTime.Now - inizioBlocco).TotalMilliseconds < 2000)
                        Thread.Sleep(Program.opPerSecQuota);
                    richiesteAlSecondo = 0;
                    inizioBlocco = DateTime.Now;
                }
            }
            else
            {
                if (richiesteAlSecondo > 4)
                {
                    if ((DateTime.Now - inizioBlocco).TotalMilliseconds < 4000)
                        Thread.Sleep(Program.opPerSecQuota);
                    richiesteAlSecondo = 0;
                    inizioBlocco = DateTime.Now;
                }
            }
        }

        private void FormSync_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the form and drops its taskbar entry, leaving it reachable only
            // through the tray icon. Restoring scrolls the log text to its last line.
            if (FormWindowState.Minimized == this.WindowState)
            {
                this.ShowInTaskbar = false;
                Hide();
            }
            else if (FormWindowState.Normal == this.WindowState)
            {
                //form has been restored	
                txtArea.SelectionStart = txtArea.Text.Length;
                txtArea.ScrollToCaret();
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //form is minimized (or hidden: Mono reports a hidden window as Normal)
            if (FormWindowState.Minimized == this.WindowState || !this.Visible)
            {
                //set this.Visible to true and make this app shown as active in taskbar	
                this.ShowInTaskbar = true;
                // The state is set to Normal after Show, so the form reappears restored rather
                // than still minimized, and BringToFront then raises it.
                this.Show();
                this.WindowState = FormWindowState.Normal;
                this.BringToFront();
            }
            //form is shown (normal or maximized) and user double clicks the notification icon	
            else
            {
                //hide this form and remove it from the taskbar	
                this.ShowInTaskbar = false;
                // Setting Minimized after hiding raises Resize, whose minimized branch again hides
                // the form and keeps it off the taskbar.
                this.Hide();
                this.WindowState = FormWindowState.Minimized;
            }
        }

        private void FormSync_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void btnContatti_Click(object sender, EventArgs e)
        {
            // verifico connessione a internet
            if (GUtils.CheckForInternetConnection())
            {
                // The export starts only when neither the calendar worker nor the contacts worker
                // is running; otherwise the click does nothing.
                if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                {
                    try
                    {
                        // Requiring gruppiContatti above zero also guards the division 100 /
                        // gruppiContatti in BgWorkerContatti_DoWork.
                        if (gruppiContatti > 0)
                        {
                            AbilitaTasti(false);
                            ResetContatori();
                            timerNotify.Start();
                            bgWorkerContatti.RunWorkerAsync();
                        }
                        else
                        {
                            // With no groups enabled, the periodic sync timer is stopped before
                            // the warning is shown.
                            timerSync.Stop();
                            MessageBox.Show("Al momento non ci sono gruppi di contatti da esportare attivati! Correggi le configurazioni e riavvia l'esportazione!", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch covers only the start of the export; errors inside the export
                        // are handled in BgWorkerContatti_DoWork.
                        Program.logger.Error("Errore avvio esportazione contatti: " + ex.Message);
                    }
                }
            }
            else
                MessageBox.Show("La connessione ad Internet sembra assente! Verificare la spia di connessione sul modem e la connessione alla rete del pc e riprovare.", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void BgWorkerContatti_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // DoWork advances percentuale with post-increments at each step, so a reported value
            // can pass 100. It is clamped here before it reaches the progress bar.
            if (e.ProgressPercentage > 100)
                progressBar.Value = 100;
            else
                progressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
            {
                txtArea.AppendText(e.UserState.ToString());
                txtArea.AppendText(Environment.NewLine);
            }
            // aggiorno i riquadri totali
            txtSincronizzati.Text = calendariSync.ToString();
            txtInserimenti.Text = apInseritiOff.ToString();
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();
            lblTotIns.Text = (apInseritiOff + apInseritiOn).ToString();
            lblTotMod.Text = (apModificatiOff + apModificatiOn).ToString();
            lblTotCanc.Text = (apCancellatiOff + apCancellatiOn).ToString();
        }

        private void BgWorkerContatti_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clearing both datasets drops the contacts loaded for this run. The notify timer then
            // stops and the tray icon returns to its first image.
            dataSetUser1.Clear();
            dataSetDati1.Clear();
            timerNotify.Stop();
            notifyIcon1.Icon = icoNotify[0];
            progressBar.Value = percentuale = 100;
            txtArea.AppendText("*****************************************");
            txtArea.AppendText(Environment.NewLine);
            // Messages are shown only in manual mode. Any error counter above zero, or syncError
            // set, gives the error summary. The success prompt appears only when every counter is
            // zero and syncError is false, and answering Yes closes the form.
            AbilitaTasti(true);
            // A group that could not be read or reached counts as an error too.
            if (Program.isManuale && ((errIns + errMod + errCanc) > 0 || syncError))
                MessageBox.Show("Sono stati rilevati degli errori durante la procedura di esportazione, si prega di provare ad eseguire nuovamente la procedura!" + Environment.NewLine +
                    "Inserimento: " + errIns + Environment.NewLine +
                    "Modifica: " + errMod + Environment.NewLine +
                    "Cancellazione: " + errCanc + Environment.NewLine, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (Program.isManuale && (errIns + errMod + errCanc) == 0)
            {
                if (MessageBox.Show("Procedura di esportazione contatti completata correttamente! Chiudo la schermata di sincronizzazione?", "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                    this.Close();
            }
        }

        private void BgWorkerContatti_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // nGruppo numbers the exported users from 1 and sets each group's closing progress
                // as percPerCal * nGruppo.
                Int32 nGruppo = 1;
                inizioSincro = DateTime.Now;
                percentuale = 1;
                syncError = false;
                // This is integer division: with 3 groups percPerCal is 33, so the last group
                // reports 99 and the explicit 100 at the end completes the bar. A gruppiContatti
                // of zero would throw here and land in the outer catch.
                percPerCal = 100 / gruppiContatti;

                bgWorkerContatti.ReportProgress(percentuale, "Avvio esportazione - " + DateTime.Now.ToString(dtFormat));

                bgWorkerContatti.ReportProgress(percentuale, "Lettura contatti dal quaderno - " + DateTime.Now.ToString(dtFormat));

                // carico i contatti del quaderno
                if (this.CaricaContattiQuaderno())
                {
                    // riporto il numero di contatti letti
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti pazienti: " + dataSetDati1.pazienti.Count);
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti fornitori: " + dataSetDati1.fornitor.Count);
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti rubrica: " + dataSetUser1.rubrica.Count);

                    // Only users whose esporta flag is present and true are exported, and each
                    // such user row handles one Google contact group.
                    foreach (DataSetConfig.UtentiRow uteRow in dataSetConfig1.Utenti.Where(x => !x.IsesportaNull() && x.esporta))
                    {
                        try
                        {
                            // percentuale++ reports the current value and then raises it, so each
                            // step within a group nudges the bar forward by one.
                            bgWorkerContatti.ReportProgress(percentuale++, String.Format("Verifico permessi dell'account {0} per accedere al gruppo {1} - ", uteRow.email, uteRow.gruppo) + DateTime.Now.ToString(dtFormat));
                            // A null service means access to the account was not obtained. The
                            // group is then marked as a sync error and its search and export are
                            // skipped.
                            peopleService = GUtils.GetPeopleService(uteRow.email);
                            // verifico le autorizzazioni di accesso
                            if (peopleService != null)
                            {                                
                                bgWorkerContatti.ReportProgress(percentuale++, "Ricerca contatti su Google... - " + DateTime.Now.ToString(dtFormat));

                                // ricerca del gruppo di contatti
                                this.ScaricoContattiGoogle(uteRow);

                                bgWorkerContatti.ReportProgress(percentuale++, "Esporto... - " + DateTime.Now.ToString(dtFormat));

                                // esportazione verso gruppo google
                                this.EsportaContatti(uteRow);

                                // fine gruppo
                                bgWorkerContatti.ReportProgress(percPerCal * nGruppo, String.Format("Completata esportazione gruppo: {0} ", uteRow.gruppo) + DateTime.Now.ToString(dtFormat));
                            }
                            else
                            {
                                syncError = true;
                                bgWorkerContatti.ReportProgress(percPerCal * nGruppo, "Accesso al gruppo contatti fallito!!! - " + DateTime.Now.ToString(dtFormat));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Each group has its own catch, so a failure in one group sets
                            // syncError and reports the message while the remaining groups still
                            // run.
                            syncError = true;
                            bgWorkerContatti.ReportProgress(percPerCal * nGruppo, String.Format("Errore gruppo contatti {0}: {1} - ", uteRow.gruppo, ex.Message) + DateTime.Now.ToString(dtFormat));
                        }
                        // nGruppo advances for failed groups too, so the closing progress keeps
                        // pace with the number of user rows processed.
                        nGruppo++;
                    }
                    // fine procedura
                    percentuale = 100;
                    bgWorkerContatti.ReportProgress(percentuale, "Fine esportazione - " + DateTime.Now.ToString(dtFormat));
                }
                else
                {
                    // If loading the local contacts fails, no group is touched and the run ends as
                    // a failure at 100.
                    syncError = true;
                    percentuale = 100;
                    bgWorkerContatti.ReportProgress(percentuale, "Esportazione fallita - " + DateTime.Now.ToString(dtFormat));
                }
            }
            catch (Exception ex)
            {
                // Anything that escapes the per-group handling is logged and sets syncError, which
                // RunWorkerCompleted reads to choose the error message in manual mode.
                syncError = true;
                Program.logger.Error("Errore durante la procedura di esportazione: " + ex.Message);
            }
        }

    }

}
