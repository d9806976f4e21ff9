/*
 * Loads and backs up the station's configuration, runs one synchronization pass on a
 * BackgroundWorker, and shows its progress and outcome on the form. CaricaConfigurazioni fills
 * both configuration data sets and sets percorsoQuaderno, which the ODBC connection strings in the
 * sync code use, so it has to run before a sync. BackgroundWorkerSync_DoWork goes through the
 * active Utenti rows on the worker thread. It updates shared fields such as calendariSync,
 * percentuale and syncError, and sends text through ReportProgress.
 * BackgroundWorkerSync_ProgressChanged copies the counters into the form, and
 * BackgroundWorkerSync_RunWorkerCompleted saves the sync time, compacts appucale and reports the
 * result. ResetContatori sets the same counters, their labels and the log data set back to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.Odbc;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using log4net;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using log4net.Layout;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Runtime;

using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Auth.OAuth2;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        #region Metodi per variabili Globali

        /// <summary>
        /// Carico il file di configurazione per sapere dove sono i dati
        /// </summary>
        private void CaricaConfigurazioni()
        {
            /* File di configurazione personalizzato per stazione */
            if (!File.Exists(Program.fileConfigLocal))
            {
                // First start on this station: a one-row local file is created that only records
                // the server path, so later reads find a Configurazioni row to take First() from.
                try
                {
                    DataSetConfigLocale.ConfigurazioniRow confRow = dataSetConfigLocale1.Configurazioni.NewConfigurazioniRow();
                    confRow.PercorsoServer = Program.pathServer;
                    dataSetConfigLocale1.Configurazioni.AddConfigurazioniRow(confRow);

                    // The row is written straight away, so the next start takes the read branch
                    // below.
                    dataSetConfigLocale1.WriteXml(Program.fileConfigLocal);
                }
                catch (Exception exc)
                {
                    // Close() only asks the form to close; the method itself goes on to the sync
                    // configuration.
                    MessageBox.Show("Errore scrittura file di configurazione locale! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
            else if (File.Exists(Program.fileConfigLocal))
            {
                try
                {
                    // Clear() runs before ReadXml so that rows read now are not added to rows
                    // already in the data set.
                    dataSetConfigLocale1.Clear();
                    dataSetConfigLocale1.ReadXml(Program.fileConfigLocal);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Errore lettura file di configurazione locale! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
            else
            {
                Close();
            }

            /* File di configurazione sincronizzazione */
            if (!File.Exists(Program.fileConfig))
            {
                try
                {
                    // The user is only asked when the server-side backup exists; otherwise scelta
                    // stays No and a fresh configuration is built.
                    DialogResult scelta = DialogResult.No;
                    if (File.Exists(Program.pathServer + @"CONFIG\GOCASYNC.PIX"))
                    {
                        scelta = MessageBox.Show("Il file di configurazione del programma per la sincronizzazione di Google Calendar non è presente!" + Environment.NewLine + "Si vuole provare a recuperarlo dalla copia di backup disponibile?", Program.msgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }
                    if (scelta == DialogResult.Yes)
                    {
                        // The backup overwrites any file at fileConfig and is then read back, so
                        // the data set matches what is on disk.
                        File.Copy(Program.pathServer + @"CONFIG\GOCASYNC.PIX", Program.fileConfig, true);

                        dataSetConfig1.Clear();
                        dataSetConfig1.ReadXml(Program.fileConfig);
                    }
                    else
                    {
                        // Defaults for a new installation: primoavvio is set true, autostart and
                        // minimizza follow Program.isAutomatico, and ultimosync starts at the
                        // current time.
                        DataSetConfig.ImpostazioniRow impRow = dataSetConfig1.Impostazioni.NewImpostazioniRow();

                        impRow.percorso     = Program.pathServer;
                        impRow.percorsolocale = Program.pathLocale;
                        impRow.primoavvio   = true;
                        impRow.autostart    = Program.isAutomatico;
                        impRow.minimizza    = Program.isAutomatico;
                        impRow.secondi      = 60;
                        // ciclicalendar starts at 4 and storico starts false.
                        impRow.ciclicalendar = 4;
                        impRow.ultimosync   = DateTime.Now;
                        impRow.storico      = false;

                        dataSetConfig1.Impostazioni.AddImpostazioniRow(impRow);

                        // GUtils.RecuperoConfig receives both data sets after the default row has
                        // been added, and both files are written only after it returns.
                        GUtils.RecuperoConfig(dataSetConfig1, dataSetConfigLocale1);

                        dataSetConfig1.WriteXml(Program.fileConfig);
                        dataSetConfigLocale1.WriteXml(Program.fileConfigLocal);
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Errore scrittura file di configurazione! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
            else if (File.Exists(Program.fileConfig))
            {
                // The wait cursor covers reading, migration and backup, and is set back to Default
                // once the backups are done.
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    dataSetConfig1.Clear();
                    dataSetConfig1.ReadXml(Program.fileConfig);

                    // The history archive is recovered when storico is explicitly true, or when
                    // storico is null and PALM_PE3.PIX exists in the server CONFIG folder. If
                    // storico is null and that file is missing, neither branch runs and nothing is
                    // rewritten.
                    if ((!dataSetConfig1.Impostazioni.First().IsstoricoNull() && dataSetConfig1.Impostazioni.First().storico) ||
                        (dataSetConfig1.Impostazioni.First().IsstoricoNull() && File.Exists(Program.pathServer + @"CONFIG\PALM_PE3.PIX")))
                    {

                        try
                        {
                            // If RecuperoStorico fails, the error is shown and Close() is called,
                            // but both files are still written afterwards.
                            GUtils.RecuperoStorico(dataSetConfig1, dataSetConfigLocale1);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show("Errore lettura archivio storico! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                        }

                        // Both files are written so that whatever RecuperoStorico changed in
                        // either data set persists.
                        dataSetConfig1.WriteXml(Program.fileConfig);
                        dataSetConfigLocale1.WriteXml(Program.fileConfigLocal);

                    }
                    else if (!dataSetConfig1.Impostazioni.First().IsstoricoNull() && !dataSetConfig1.Impostazioni.First().storico)
                    {
                        // When storico is explicitly false, only the server path in the local file
                        // is refreshed from Program.pathServer.
                        dataSetConfigLocale1.Configurazioni.First().PercorsoServer = Program.pathServer;
                        dataSetConfigLocale1.WriteXml(Program.fileConfigLocal);
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Errore lettura file di configurazione! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                    // An unreadable file is not copied over the backups, which may still recover it.
                    return;
                }


                //backup del file
                try
                {
                    // The server copy is refreshed on every successful load, and is the same file
                    // the missing-file branch above can restore from.
                    File.Copy(Program.fileConfig, Program.pathServer + @"CONFIG\GOCASYNC.PIX", true);
                    // The monthly copy is made when it does not exist, or when the current month
                    // number differs from the month of its last write.
                    FileInfo fileBackup = new FileInfo(Program.fileConfig + ".mensile.bck");
                    if (!fileBackup.Exists)
                    {
                        File.Copy(Program.fileConfig, Program.fileConfig + ".mensile.bck", true);
                    }
                    else
                    {
                        // Only the month number is compared. A copy written in March is replaced
                        // on any day in April, but not again within March.
                        if (DateTime.Now.Month != fileBackup.LastWriteTime.Month)
                        {
                            File.Copy(Program.fileConfig, Program.fileConfig + ".mensile.bck", true);
                        }
                    }

                    // The same FileInfo variable is reused for the weekly copy.
                    fileBackup = new FileInfo(Program.fileConfig + ".settimanale.bck");
                    if (!fileBackup.Exists)
                    {
                        File.Copy(Program.fileConfig, Program.fileConfig + ".settimanale.bck", true);
                    }
                    else
                    {
                        // Because && binds tighter than ||, this reads as (same year and more than
                        // 6 days apart) or different year. For example, last written on day 10 and
                        // today day 17 gives 7 > 6, so the copy is refreshed; on day 16 it is not.
                        if (DateTime.Now.Year == fileBackup.LastWriteTime.Year && DateTime.Now.DayOfYear - fileBackup.LastWriteTime.DayOfYear > 6 || DateTime.Now.Year != fileBackup.LastWriteTime.Year)
                        {
                            File.Copy(Program.fileConfig, Program.fileConfig + ".settimanale.bck", true);
                        }
                    }

                }
                catch (Exception exc)
                {
                    // A backup failure is shown but does not close the form, because the
                    // configuration itself has already loaded.
                    MessageBox.Show("Errore backup file di configurazione! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                Cursor.Current = Cursors.Default;
            }
            else
            {
                Close();
            }

            // percorsoQuaderno comes from the local file rather than Program.pathServer. When
            // storico is true or null, the value left there by RecuperoStorico or by an earlier
            // run is used.
            percorsoQuaderno = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;
        }

        //Resetto tutti i contatori presenti nella form
        private void ResetContatori()
        {
            // Both the bar and the shared percentuale field go back to 0, so the next
            // ReportProgress starts from an empty bar.
            progressBar.Value = percentuale = 0;

            //Tolgo i calendari correttamente sincronizzzati
            calendariSync = 0;
            txtSincronizzati.Text = calendariSync.ToString();

            // The offline and online counters are zeroed before their text boxes, so the text
            // shown matches the fields that BackgroundWorkerSync_ProgressChanged reads.
            apInseritiOff = apModificatiOff = apCancellatiOff = 0;
            txtInserimenti.Text = apInseritiOff.ToString();
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();

            apInseritiOn = apModificatiOn = apCancellatiOn = 0;
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();

            // The totals labels are set to "0" directly, because they are normally computed as
            // offline plus online in the progress handler.
            lblTotIns.Text = "0";
            lblTotMod.Text = "0";
            lblTotCanc.Text = "0";

            // The error counters have no text box; they only feed the summary message in
            // BackgroundWorkerSync_RunWorkerCompleted.
            errIns = errMod = errCanc = 0;

            // The log data set is emptied with the counters, so entries from an earlier run do not
            // carry over.
            dataSetLog1.Clear();
        }

        //MENU
        private void toolStripMenuMostra_Click(object sender, EventArgs e)
        {
            // A minimized window is hidden from the taskbar, so it is shown again before being
            // restored. Mono reports a hidden window as Normal, so a hidden one counts as minimized.
            if (FormWindowState.Minimized == this.WindowState || !this.Visible)
            {
                // Visualizza la finestra nella barra TaskBar.
                this.ShowInTaskbar = true;
                // Mostra la finestra.
                this.Show();
                // Ripristina la finestra.
                this.WindowState = FormWindowState.Normal;

            }

            // Attiva la finestra in primo piano.
            if (WindowState == FormWindowState.Normal)
            {
                // Reached both after the restore above and when the window was already open.
                this.BringToFront();
            }
        }

        /// <summary>
        /// Closing from the tray menu is ignored while the worker is busy, so the form cannot close
        /// in the middle of a sync.
        /// </summary>
        private void toolStripMenuChiudi_Click(object sender, EventArgs e)
        {
            if (!bgWorker.IsBusy)
                Close();
        }



        #endregion

        #region Sincronizzazione

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call, and reads counter fields that the
        /// worker thread writes.
        /// </summary>
        private void BackgroundWorkerSync_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // DoWork raises percentuale with ++ between steps, so the reported value can go past
            // 100; anything above 100 is shown as 100.
            if (e.ProgressPercentage > 100)
                progressBar.Value = 100;
            else
                progressBar.Value = e.ProgressPercentage;

            // A report without text only moves the bar and refreshes the counters.
            if (e.UserState != null)
            {
                txtArea.AppendText(e.UserState.ToString());
                txtArea.AppendText(Environment.NewLine);
            }
            
            // Every report refreshes all counters, whatever step produced it.
            txtSincronizzati.Text = calendariSync.ToString();

            //Offline
            txtInserimenti.Text = apInseritiOff.ToString();
            // Offline counters are shown here.
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();

            //Online
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            // Online counters are shown here.
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();

            //Totali
            lblTotIns.Text = (apInseritiOff + apInseritiOn).ToString();
            lblTotMod.Text = (apModificatiOff + apModificatiOn).ToString();
            lblTotCanc.Text = (apCancellatiOff + apCancellatiOn).ToString();

        }

        /// <summary>
        /// Runs after DoWork ends, whether it finished, was stopped or caught an exception.
        /// </summary>
        private void BackgroundWorkerSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //allo scadere dell'interval aggiorno le note sincronizzate
            if (Program.isAutomatico && cicloInCorso >= cicliLeggiCalendar)
            {
                // Works with the matching check in DoWork: cicloInCorso is raised at the start of
                // each run and reset here once it reaches cicliLeggiCalendar. With a value of 4,
                // runs 1 to 3 skip reading Calendar, run 4 reads it, and the count starts again.
                cicloInCorso = 0;
            }

            //Fermo il timer per notificare l'utente
            timerNotify.Stop();
            // Stopping timerNotify and setting icon 0 ends the tray icon notification.
            notifyIcon1.Icon = icoNotify[0];//std


            // The bar is forced to 100 even after a failed or stopped run.
            progressBar.Value = percentuale = 100;            

            txtArea.AppendText("*****************************************");
            txtArea.AppendText(Environment.NewLine);

            //Scrivo la data/ora fine sincro
            if (!syncError)
            {
                // The global sync time only moves forward after a run with no syncError, so a
                // failed or stopped run is covered again next time.
                dataSetConfig1.Impostazioni.First().ultimosync = DateTime.Now;
            }

            try
            {
                // The configuration is written even after an error, because per-calendar
                // ultimosync values in Utenti may have changed during the run.
                dataSetConfig1.WriteXml(Program.fileConfig);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Errore scrittura file di configurazione! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            //compatto tabella user con i dati delle sincronizzazioni
            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                try
                {
                    // These are FoxPro-style commands. Exclusive access is turned on so that pack
                    // can permanently remove the rows that the DELETE marks.
                    qry = new StringBuilder("set Exclusive on;");
                    // Rows missing either db_caid or db_xxcode (null or empty) are removed.
                    qry.Append("DELETE FROM appucale WHERE ISNULL(db_caid) or EMPTY(db_caid) or ISNULL(db_xxcode) or EMPTY(db_xxcode);");
                    // The SELECT opens appucale before pack runs.
                    qry.Append("SELECT * FROM appucale;");
                    qry.Append("pack ");

                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                    odbcCmd.CommandType = CommandType.Text;

                    odbcConnectionUser.Open();
                    // All statements go to the driver as one command text.
                    odbcCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    // A compaction failure is reported but does not stop the rest of the
                    // completion handler.
                    MessageBox.Show("Errore compattamento archivio sincronizzazione! " + exc.Message, Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // AbilitaTasti(true) is called here once the run is complete.
            AbilitaTasti(true);

            if (!resettaTutto)
            {
                // Error totals are shown only in manual mode; after a reset no summary is given. A
                // calendar that could not be reached or read is an error too; a run stopped by the
                // user is not.
                if (Program.isManuale && (errIns + errMod + errCanc > 0 || syncError && !bgWorker.CancellationPending))
                {

                    // errIns, errMod and errCanc are listed in the message, and each can be 0 when
                    // the error came only from syncError.
                    MessageBox.Show("Sono stati rilevati degli errori durante la sincronizzazione, si prega di provare ad eseguire nuovamente la procedura!" + Environment.NewLine +
                                    "Inserimento: " + errIns + Environment.NewLine +
                                    "Modifica: " + errMod + Environment.NewLine +
                                    "Cancellazione: " + errCanc + Environment.NewLine,
                                    Program.msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Program.isManuale && errIns + errMod + errCanc == 0)
                {
                    // Only a Yes answer closes the form; No leaves it open with the log visible.
                    if (MessageBox.Show("Procedura di sincronizzazione completata correttamente! Chiudo la schermata di sincronizzazione?", Program.msgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                    {
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread, so it only reaches the UI through ReportProgress.
        /// </summary>
        private void BackgroundWorkerSync_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // calCont is the 1-based position of the current active row, and sets where the
                // bar lands after each calendar.
                int calCont = 1;

                //////////////////////////////////////////////////////
                //Controllo che il ciclo di verifica degli appuntamenti con request sia arrivato 
                cicloInCorso++;

                // inizioSincro is set to the start time of this run.
                inizioSincro = DateTime.Now;

                percentuale = 1;
                // syncError is cleared for this run and set again by any failure below.
                syncError = false;
                //in base al numero di calendari posso calcolare quanto in percentuale
                //sale per ogni calendario se ce ne sono molti, 1% per ogni step nel coalcolo
                //100 mi serve per arrivare al 100 finale
                //pc vado da 0 a 99 se i calendari validi sono 100
                percPerCal = 100 / calendariAttivi;
                
                // Both start messages are sent with percentuale at 1.
                bgWorker.ReportProgress(percentuale, "Avvio sincronizzazione - " + DateTime.Now.ToString(dtFormat));

                bgWorker.ReportProgress(percentuale, "Lettura dati da quaderno - " + DateTime.Now.ToString(dtFormat));
                // If CaricaDatiQuaderno returns false, no calendar is processed and the run is
                // marked as failed.
                if (CaricaDatiQuaderno())
                {
                    // Only active rows are processed, in the order of the Utenti table.
                    bgWorker.ReportProgress(percentuale, "Fine lettura dati da quaderno - " + DateTime.Now.ToString(dtFormat));

                    //scorro quaderno attivi
                    IEnumerable<DataSetConfig.UtentiRow> medConfList = dataSetConfig1.Utenti.Where(x => x.attivo == true);
                    
                    // Cancellation is checked once per calendar, so a calendar already in progress
                    // runs to the end before the loop stops.
                    foreach (DataSetConfig.UtentiRow medConfRow in medConfList)
                    {
                        // Stops before the next calendar when a cancellation is pending.
                        if (bgWorker.CancellationPending)
                        {
                            break;
                        }

                        // calendariSync counts every active row reached, including misconfigured
                        // rows and ones that fail.
                        calendariSync++;

                        // A row with medico 0 but a non-zero studio is refused with a message.
                        // calCont still moves on so the progress shares stay aligned.
                        if (medConfRow.medico == 0 && medConfRow.studio != 0)
                        {
                            // The message tells the user to correct the configuration for this
                            // row.
                            bgWorker.ReportProgress(percentuale, "Le note del giorno non possono essere sincronizzate su uno studio in particolare, correggere le configurazioni - " + DateTime.Now.ToString(dtFormat));
                            // Moves the progress position past the refused row.
                            calCont++;
                        }
                        else
                        {
                            // Each calendar has its own try, so one failing calendar is reported
                            // and the loop carries on with the next.
                            try
                            {
                                // The post-increment reports the current percentuale and then adds
                                // 1. Each step nudges the bar by one point until the value is
                                // reset to percPerCal * calCont.
                                bgWorker.ReportProgress(percentuale++, string.Format("Verifico accesso {0} al calendario {1} - ", medConfRow.email, medConfRow.calendario) + DateTime.Now.ToString(dtFormat));

                                //Controllo che lo script abbia accesso all'account
                                service = GUtils.GetService(medConfRow.email);

                                // A null service from GUtils.GetService is treated as an access
                                // failure, handled in the else branch below.
                                if(service != null)//se riesco ad accedere al profilo
                                {
                                    //Recupero il datetime dell'ultima sincronizzazione
                                    if(!medConfRow.IsultimosyncNull())
                                        Program.logger.Debug("Datetime ultimosync: "+ medConfRow.ultimosync.ToString());
                                    
                                    // The start point is one second after the stored ultimosync,
                                    // but never earlier than 28 days ago. A sync 3 days ago at
                                    // 10:00:00 gives 10:00:01 that day. A sync 40 days ago, or
                                    // none at all, gives now minus 28 days plus one second.
                                    if(!medConfRow.IsultimosyncNull())
                                        ultimoUpload = DateTime.Compare(medConfRow.ultimosync, DateTime.Now.AddDays(-28)) <= 0 ? DateTime.Now.AddDays(-28).AddSeconds(1) : medConfRow.ultimosync.AddSeconds(1);
                                    else
                                        ultimoUpload = DateTime.Now.AddDays(-28).AddSeconds(1);

                                    // The start point is logged whichever case applied.
                                    Program.logger.Debug("Datetime ultimoUpload: " + ultimoUpload.ToString());

                                    // Normal mode exchanges changes in both directions. Reset mode
                                    // takes new Calendar appointments, clears this medico's sync
                                    // archive, then clears the online calendar.
                                    if (!resettaTutto)
                                    {
                                        // Changes from Quaderno are read for this row first.
                                        bgWorker.ReportProgress(percentuale++, "Ricerca modifiche in Quaderno... - " + DateTime.Now.ToString(dtFormat));

                                        // Called with the same row each time the loop reaches it.
                                        PopolaArchivioDaQuaderno(medConfRow);

                                        // In automatic mode Calendar is read only on the cycle
                                        // where cicloInCorso has reached cicliLeggiCalendar. In
                                        // manual mode it is read on every run. In any other case
                                        // only the Quaderno side is read.
                                        if (Program.isAutomatico && cicloInCorso >= cicliLeggiCalendar)
                                        {
                                            bgWorker.ReportProgress(percentuale++, "Ricerca modifiche in Calendar... - " + DateTime.Now.ToString(dtFormat));
                                            // Passing false selects normal reading, as opposed to
                                            // the reset-mode call below.
                                            PopolaArchivioDaCalendar(medConfRow, false);
                                        }
                                        else if (Program.isManuale)
                                        {
                                            // Manual mode reads Calendar on every run.
                                            bgWorker.ReportProgress(percentuale++, "Ricerca modifiche in Calendar... - " + DateTime.Now.ToString(dtFormat));
                                            // Same call as in automatic mode.
                                            PopolaArchivioDaCalendar(medConfRow, false);
                                        }


                                        // The operations are run only after both sources have been
                                        // read.
                                        bgWorker.ReportProgress(percentuale++, "Sincronizzo... - " + DateTime.Now.ToString(dtFormat));

                                        // EseguiOperazioni receives the same row used for reading.
                                        EseguiOperazioni(medConfRow);

                                        //Al termine setto la data e l'ora dell'ultima lettura partendo dall'apertura del programma
                                        medConfRow.ultimosync = ultimoUpload;

                                        // The bar is set back to this calendar's share, undoing
                                        // the one-point steps.
                                        percentuale = percPerCal * calCont;
                                        // The message names the calendar that was completed.
                                        bgWorker.ReportProgress(percentuale, string.Format("Completata sincronizzazione calendario: {0} ", medConfRow.calendario) + DateTime.Now.ToString(dtFormat));
                                    }
                                    else
                                    {
                                        // This is the first step of reset mode.
                                        bgWorker.ReportProgress(percentuale++, "Lettura nuovi Appuntamenti su Calendar - " + DateTime.Now.ToString(dtFormat));

                                        // Passing true selects the reset-mode reading of Calendar.
                                        PopolaArchivioDaCalendar(medConfRow, true);

                                        // The appointments read are applied before anything is
                                        // deleted.
                                        bgWorker.ReportProgress(percentuale++, "Acquisizione Appuntamenti - " + DateTime.Now.ToString(dtFormat));

                                        // Runs before the archive rows and the online calendar are
                                        // cleared.
                                        EseguiOperazioni(medConfRow);


                                        // The archive is cleared after the operations have run.
                                        bgWorker.ReportProgress(percentuale++, "Reset archivio sincronizzazione del medico - " + DateTime.Now.ToString(dtFormat));

                                        // Each connection is disposed at the end of its using
                                        // block.
                                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                                        {
                                            // Only this medico's rows are deleted, matched on the
                                            // numeric db_apmedic.
                                            qry = new StringBuilder("DELETE FROM appucale ");
                                            // The medico number is written into the query text.
                                            qry.Append(" WHERE db_apmedic = " + medConfRow.medico.ToString() + " ; ");

                                            // The command is built on the per-medico connection
                                            // opened just below.
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                            odbcCmd.CommandType = CommandType.Text;

                                            // The connection is opened just before the command
                                            // runs.
                                            odbcConnectionUser.Open();
                                            // A failure here reaches the per-calendar catch, so
                                            // ResetCalendario is not called for this row.
                                            odbcCmd.ExecuteNonQuery();
                                        }

                                        //resetto il calendario
                                        bgWorker.ReportProgress(percentuale++, "Azzeramento calendario online - " + DateTime.Now.ToString(dtFormat));
                                        // The online calendar is reset last, after the archive
                                        // rows are gone.
                                        ResetCalendario(medConfRow);

                                        // The bar is set back to this calendar's share. ultimosync
                                        // is not updated in reset mode.
                                        percentuale = percPerCal * calCont;
                                        // Reported when this calendar's reset is done.
                                        bgWorker.ReportProgress(percentuale, "Azzeramento Concluso - " + DateTime.Now.ToString(dtFormat));
                                    }
                                }
                                else//errore accesso calendario
                                {
                                    // An unreachable calendar marks the run as failed, so the
                                    // global ultimosync is kept.
                                    syncError = true;
                                    // The bar still moves to this calendar's share.
                                    percentuale = percPerCal * calCont;
                                    // Reported for the calendar that could not be reached.
                                    bgWorker.ReportProgress(percentuale, "Accesso al calendario fallito!!! - " + DateTime.Now.ToString(dtFormat));
                                }
                            }
                            catch (Exception exc)
                            {
                                // Any exception thrown while handling this calendar marks the run
                                // as failed, but the loop continues.
                                syncError = true;
                                // The bar moves to this calendar's share as on success.
                                percentuale = percPerCal * calCont;
                                // The error message is included in the report.
                                bgWorker.ReportProgress(percentuale, string.Format("Errore calendario {0}: {1} - ", medConfRow.calendario, exc.Message) + DateTime.Now.ToString(dtFormat));
                            }

                            // Counts both successful and failed calendars, keeping the next share
                            // in place.
                            calCont++;
                        }
                    }//fine loop medici

                    //resetto le sincronizzazioni di medici fuori synchro
                    if (!bgWorker.CancellationPending)
                    {
                        // ControlloMediciFuoriSincro runs only in normal mode, and only when the
                        // loop was not stopped.
                        if (!resettaTutto)
                        {
                            ControlloMediciFuoriSincro();
                        }

                        // percentuale is set to 100 for the final report.
                        percentuale = 100;
                        bgWorker.ReportProgress(percentuale, "Fine sincronizzazione - " + DateTime.Now.ToString(dtFormat));
                    }
                    else
                    {
                        // A stopped run keeps the last sync time, as a failed one does, so the
                        // calendars it never reached still get the changes made before it.
                        syncError = true;
                        // The bar is set to 100 on a stopped run too.
                        percentuale = 100;
                        bgWorker.ReportProgress(percentuale, "Interruzione forzata - " + DateTime.Now.ToString(dtFormat));
                    }
                }
                else
                {
                    // Reached when CaricaDatiQuaderno returns false.
                    syncError = true;

                    // The bar is set to 100 when the run fails.
                    percentuale = 100;
                    bgWorker.ReportProgress(percentuale, "Sincronizzazione fallita - " + DateTime.Now.ToString(dtFormat));
                }

            }
            catch (Exception exc)
            {
                // Unexpected errors are logged without a ReportProgress. The completion handler
                // still runs and sees syncError set.
                syncError = true;
                Program.logger.Error("Errore durante la sincronizzazione: " + exc.Message);
            }
        }
        #endregion

    }
}
