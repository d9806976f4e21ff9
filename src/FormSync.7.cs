/*
 * Synchronises appointments between Google Calendar and the electronic notebook's appucale table.
 * A countdown timer or the Sync button calls AvviaSincro, which starts the background worker and
 * disables the buttons; those two callers go ahead only when neither worker is busy.
 * ModificaAppuntaDaQuaderno writes one appointment to the notebook over a new ODBC connection,
 * either inserting a row or updating the row found by db_xxcode. It reuses form fields such as
 * note, qry, odbcCmd and i, and each call overwrites them. ResetCalendario replaces a user's
 * Google calendar with a new one that keeps its name, description, sharing rules and colours.
 */
using AgendaSync.Properties;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1;
using Google.Apis.Services;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

// AgendaSync
// 
// Sistema di sincronizzazione di Google Calendar e quaderno elettronico

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        #region EVENTI CONTROLLI

        /// <summary>
        /// Writes one appointment into appucale: an INSERT when nuovo is true, otherwise an UPDATE
        /// matched on db_xxcode. The attribute lets the AccessViolationException handler below
        /// catch corrupted-state exceptions on .NET Framework. That exception is rethrown as a
        /// plain Exception carrying the same message. Any other failure is logged, reported through
        /// bgWorker.ReportProgress and swallowed, so the caller carries on.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ModificaAppuntaDaQuaderno(DataSetConfig.UtentiRow uteRow, DataSetUser.appuntaRow appu, bool nuovo = false
            , Boolean sposta = false)
        {
            // conndbf
            odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false));

            // A new connection is created on every call and is closed and disposed in each
            // branch's finally block, so no connection outlives the call.
            if (nuovo)
            {
                try
                {
                    //Trovo i numeri
                    if (uteRow.telefono)
                    {
                        // The note starts from the sanitised appointment note. The patient's phone
                        // number is appended only when the user row has telefono set.
                        note = GUtils.SanificaPerDbf(appu.db_note);
                        // The patient is the first row of dataSetDati1.pazienti whose db_code
                        // equals db_appacod, ignoring case. If no row matches, the note stays
                        // without a phone number.
                        paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        if (paziente != null)
                        {
                            telefono = GUtils.TrovaTelefono(paziente);
                            // The phone number is added after a single space, and only when
                            // TrovaTelefono returned a non-empty value.
                            if (!string.IsNullOrEmpty(telefono))
                                note += " " + GUtils.SanificaPerDbf(telefono);
                        }
                    }
                    else
                        note = GUtils.SanificaPerDbf(appu.db_note);

                    // The note is cut at every literal "' + '" sequence, and empty pieces are
                    // dropped. The first piece goes into the INSERT. Each later piece is appended
                    // to db_note by its own UPDATE statement further down.
                    noteArray = note.Split(new string[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                    //Inserimento appointment nel quaderno elettronico

                    qry = new StringBuilder("INSERT INTO appucale ( db_apdata , db_aporein, db_aporeou,db_apmedic,db_apstudi,db_apdescr,db_note,db_datatam ,");
                    // This lists 26 columns, and the values below must follow the same order: 26
                    // entries, counting the ? markers.
                    qry.Append(" db_xxcode,db_apdatai,db_caid, db_cadata,db_caorein,db_caoreou,db_cadescr,db_casumma,db_cacreat,db_caupdat,db_capixel,db_caidcal, db_caseque, db_operaqu, db_operaca, db_request,db_respons, db_stato )");
                    qry.Append(" VALUES ( ");
                    // ODBC binds ? markers by position, not by name. This first marker takes the
                    // first parameter added below, the appointment date.
                    qry.Append(" ? , ");
                    // Start time as a number: 09:30 formats as "09,30", and the comma becomes a
                    // dot, giving 09.30.
                    qry.Append(appu.db_apdata.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(appu.db_apdataou.ToString("HH,mm").Replace(',', '.') + " , ");
                    // db_apmedic and db_apstudi are written unquoted, so they go in as numeric
                    // literals.
                    qry.Append(appu.db_apmedic + " , ");
                    qry.Append(appu.db_apstudi + " , ");

                    // When iniziali is set, only initials are stored. For example, "Mario  Rossi"
                    // becomes "M.R.", because pieces left empty by repeated spaces are skipped.
                    if (uteRow.iniziali)
                    {
                        iniziali = "";

                        foreach (string k in appu.db_apdescr.Trim().Split(' '))
                            if (!string.IsNullOrEmpty(k.Trim()))
                                iniziali += k.Trim().Substring(0, 1).ToUpper() + ".";

                        qry.Append(" '" + GUtils.SanificaPerDbf(iniziali) + "' , ");
                    }
                    else
                    {
                        qry.Append(" '" + GUtils.SanificaPerDbf(appu.db_apdescr) + "' , ");
                    }

                    // Uses the first note piece, or the whole note when splitting left no pieces
                    // (for example, an empty note).
                    if (noteArray.Length > 0)
                        qry.Append(" '" + noteArray[0] + "' , ");
                    else
                        qry.Append(" '" + note + "' , ");

                    // These three markers are db_datatam, db_xxcode and db_apdatai, in that order.
                    // The parameters must be added in the same order.
                    qry.Append(" ? , ");
                    qry.Append(" ? , ");
                    qry.Append(" ? , ");
                    // The remaining literals fill the db_caid through db_caseque columns with
                    // blanks, zeros and {} date literals.
                    qry.Append(" ' ', ");
                    qry.Append(" {} , ");
                    qry.Append(" 0.00 , ");
                    qry.Append(" 0.00 , ");
                    qry.Append(" ' ', ");
                    qry.Append(" '', ");
                    qry.Append(" {} , ");
                    qry.Append(" {} , ");
                    qry.Append(" 0 , ");
                    qry.Append(" ' ' , ");
                    qry.Append(" 0 , ");
                    // Feeds db_operaqu. In this branch nuovo is always true, so the value is 3
                    // when controllo is "D" and 1 otherwise.
                    qry.Append((appu.controllo == "D" ? "3" : nuovo ? "1" : "2") + " , ");
                    qry.Append(" 0 , ");
                    qry.Append(" '', ");
                    qry.Append(" '', ");
                    qry.Append(" 0 ");
                    qry.Append(" ); ");

                    // Each extra note piece becomes an UPDATE that concatenates onto db_note. Each
                    // one takes its own db_xxcode marker, so three pieces add two UPDATEs and two
                    // markers.
                    if (noteArray.Length > 1)
                        for (i = 1; i < noteArray.Length; i++)
                        {
                            qry.Append(" UPDATE appucale SET  ");
                            qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                            qry.Append(" WHERE db_xxcode = ?; ");
                        }

                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                    odbcCmd.CommandType = CommandType.Text;
                    // Added in marker order: date (p1), db_datatim (p2), db_xxcode (px),
                    // db_apdatai (p3). The names are only labels; the order decides the binding.
                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appu.db_apdata.Date;
                    odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appu.db_datatim;
                    odbcCmd.Parameters.Add("@px", OdbcType.VarChar).Value = appu.db_xxcode;
                    odbcCmd.Parameters.Add("@p3", OdbcType.Date).Value = appu.db_apdatai;
                    // One more db_xxcode parameter for each appended note UPDATE, matching the
                    // markers added above.
                    if (noteArray.Length > 1)
                        for (i = 1; i < noteArray.Length; i++)
                            odbcCmd.Parameters.Add("@px" + i, OdbcType.VarChar).Value = appu.db_xxcode;
                    // Apro connessione
                    odbcConnectionUser.Open();
                    //  Eseguo la query.
                    odbcCmd.ExecuteNonQuery();

                }
                catch (AccessViolationException ex)
                {
                    // Logs the message and the statement text, then rethrows so the access
                    // violation reaches the caller instead of being swallowed.
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    throw new Exception(ex.Message);
                }
                catch (Exception ex)
                {
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    // The error reaches the UI only through the worker's progress report; the
                    // method returns normally.
                    bgWorker.ReportProgress(percentuale, ex.Message);
                }
                finally
                {
                    //Chiudo la connessione
                    odbcConnectionUser.Close();
                    odbcConnectionUser.Dispose();
                }
            }
            else
            {
                try
                {
                    //Trovo i numeri
                    if (uteRow.telefono)
                    {
                        // The note and phone lookup repeat the insert branch: the phone is
                        // appended only when telefono is set and a matching patient has a number.
                        note = GUtils.SanificaPerDbf(appu.db_note);
                        paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        if (paziente != null)
                        {
                            telefono = GUtils.TrovaTelefono(paziente);
                            if (!string.IsNullOrEmpty(telefono))
                                note += " " + GUtils.SanificaPerDbf(telefono);
                        }
                    }
                    else
                        note = GUtils.SanificaPerDbf(appu.db_note);

                    // The same "' + '" split as the insert: the first piece sets db_note, and
                    // later pieces are appended by their own UPDATEs.
                    noteArray = note.Split(new string[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                    //Aggiornamento appointment nel quaderno elettronico

                    qry = new StringBuilder("UPDATE appucale SET ");
                    qry.Append(" db_apdata = ? , ");
                    // Same hour-to-number conversion as the insert, for example 14:05 gives 14.05.
                    qry.Append(" db_aporein = " + appu.db_apdata.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(" db_aporeou = " + appu.db_apdataou.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(" db_apmedic = " + appu.db_apmedic + " , ");
                    qry.Append(" db_apstudi = " + appu.db_apstudi + " , ");

                    // Same initials rule as the insert: "anna maria verdi" becomes "A.M.V.".
                    if (uteRow.iniziali)
                    {
                        iniziali = "";

                        foreach (string k in appu.db_apdescr.Trim().Split(' '))
                            if (!string.IsNullOrEmpty(k.Trim()))
                                iniziali += k.Trim().Substring(0, 1).ToUpper() + ".";

                        qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(iniziali) + "' , ");
                    }
                    else
                    {
                        qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(appu.db_apdescr) + "' , ");
                    }

                    if (noteArray.Length > 0)
                        qry.Append(" db_note = '" + noteArray[0] + "' , ");
                    else
                        qry.Append(" db_note = '" + note + "' , ");

                    // The ? markers in this statement come in the order db_apdata, db_datatam,
                    // db_apdatai, then the WHERE db_xxcode. The parameters below are added in that
                    // order.
                    qry.Append(" db_datatam = ? , ");
                    qry.Append(" db_apdatai = ? , ");
                    // When sposta is true, db_operaqu is forced to 4. Otherwise nuovo is false
                    // here, so the value is 3 for controllo "D" and 2 for anything else.
                    if (sposta)
                        qry.Append(" db_operaqu = 4 ");
                    else
                        qry.Append(" db_operaqu = " + (appu.controllo == "D" ? "3" : nuovo ? "1" : "2"));
                    // Only the row whose db_xxcode equals the appointment's code is changed. If no
                    // row matches, nothing is updated and no error is raised.
                    qry.Append(" WHERE db_xxcode = ? ; ");

                    if (noteArray.Length > 1)
                        for (i = 1; i < noteArray.Length; i++)
                        {
                            qry.Append(" UPDATE appucale SET  ");
                            qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                            qry.Append(" WHERE db_xxcode = ?; ");
                        }

                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                    odbcCmd.CommandType = CommandType.Text;
                    // In this branch db_apdatai is bound before db_xxcode, because its marker
                    // comes before the WHERE clause.
                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appu.db_apdata.Date;
                    odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appu.db_datatim;
                    odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = appu.db_apdatai;
                    odbcCmd.Parameters.Add("@px", OdbcType.VarChar).Value = appu.db_xxcode;
                    // Each extra note UPDATE needs another db_xxcode value at the end of the
                    // parameter list.
                    if (noteArray.Length > 1)
                        for (i = 1; i < noteArray.Length; i++)
                            odbcCmd.Parameters.Add("@px" + i, OdbcType.VarChar).Value = appu.db_xxcode;
                    // Apro connessione
                    odbcConnectionUser.Open();
                    //  Eseguo la query.
                    odbcCmd.ExecuteNonQuery();

                }
                catch (AccessViolationException ex)
                {
                    // Same handling as the insert: log, then rethrow the access violation as a
                    // plain Exception.
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    throw new Exception(ex.Message);
                }
                catch (Exception ex)
                {
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    // Other failures are only logged and reported as progress, so the sync
                    // continues with the next appointment.
                    bgWorker.ReportProgress(percentuale, ex.Message);
                }
                finally
                {
                    //Chiudo la connessione
                    odbcConnectionUser.Close();
                    odbcConnectionUser.Dispose();
                }
            }
        }
        /// <summary>
        /// Counts down one step per tick. At zero or below, the counter is refilled from secondiMax
        /// and a sync is attempted. If a worker is still busy, that round is skipped and the next
        /// try waits for a full countdown.
        /// </summary>
        private void TimerSync_Tick(object sender, EventArgs e)
        {
            secondi = secondi - 1;

            if (secondi <= 0)
            {
                secondi = secondiMax;

                // Without a connection, no sync starts and a line is written to the log area. The
                // counter has already been refilled, so the check repeats after secondiMax ticks.
                if (GUtils.CheckForInternetConnection())
                {
                    if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                    {
                        AvviaSincro();
                    }
                }
                else
                {
                    txtArea.AppendText("La connessione ad Internet risulta assente!");
                    txtArea.AppendText(Environment.NewLine);
                }
            }

            // The remaining count is shown on every tick, including the one that triggered a sync.
            txtSecondi.Text = secondi.ToString();
        }

        /// <summary>
        /// Manual sync: it starts only when the internet check passes and neither worker is
        /// running. It also sets cicloInCorso to cicliLeggiCalendar first, which the timer path
        /// does not do.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            if (GUtils.CheckForInternetConnection())
            {
                if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                {
                    cicloInCorso = cicliLeggiCalendar;
                    AvviaSincro();
                }
            }
            else
            {
                MessageBox.Show("La connessione ad Internet risulta assente! Verificare la spia di connessione sul modem e la connessione alla rete del pc e riprovare."
                    , "Esempio Software S.R.L - Google Calendar Sync"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts the background sync. The reset flag is stored in resettaTutto before
        /// RunWorkerAsync, so it is already set when the worker starts. Any exception here is
        /// logged and not rethrown.
        /// </summary>
        private void AvviaSincro(Boolean reset = false)
        {
            try
            {
                // With no active calendars, nothing runs. The sync timer is stopped so the warning
                // is not shown again on every countdown.
                if (calendariAttivi > 0)
                {
                    // Buttons are disabled and counters reset before the worker starts, so the run
                    // begins from zeroed counters and cannot be started twice from the UI.
                    AbilitaTasti(false);
                    ResetContatori();
                    timerNotify.Start();
                    resettaTutto = reset;
                    bgWorker.RunWorkerAsync();
                }
                else
                {
                    timerSync.Stop();
                    MessageBox.Show("Al momento non ci sono calendari attivi! Correggi le configurazioni e riavvia la sincronizzazione!"
                        , "Esempio Software S.R.L - Google Calendar Sync"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore avvio sincro: " + ex.Message);
            }
        }

        /// <summary>
        /// Enables or disables the five action buttons together. Focus is moved to txtArea first.
        /// </summary>
        private void AbilitaTasti(Boolean stato)
        {
            txtArea.Select();
            btnSync.Enabled = stato;
            btnConfig.Enabled = stato;
            btnContatti.Enabled = stato;
            btnReset.Enabled = stato;
            btnStampa.Enabled = stato;
        }

        /// <summary>
        /// Stops the periodic sync before opening the modal configuration dialog and refreshes the
        /// counters after it closes. The timer is not restarted here.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e)
        {
            timerSync.Stop();

            Config f = new Config(dataSetConfig1, dataSetConfigQuaderno1, dataSetConfigLocale1);
            f.ShowDialog();

            RefreshContatori();
        }

        /// <summary>
        /// Collapses the window by exactly the height of panelMain and swaps which toggle button is
        /// visible.
        /// </summary>
        private void btnRiduci_Click(object sender, EventArgs e)
        {
            btnRiduci.Visible = false;
            btnEspandi.Visible = true;
            this.Height -= panelMain.Height;
        }

        /// <summary>
        /// Expanding always sets a fixed height of 450, whatever the height was before collapsing.
        /// </summary>
        private void btnEspandi_Click(object sender, EventArgs e)
        {
            btnRiduci.Visible = true;
            btnEspandi.Visible = false;
            this.Height = 450;
        }

        /// <summary>
        /// Only checks bgWorker, not bgWorkerContatti, before asking for confirmation. After a Yes,
        /// the sync starts with reset set to true.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            if (!bgWorker.IsBusy)
            {
                if (MessageBox.Show(
                    "Questa procedura cancella tutti gli eventi sui calendari google attualmente sincronizzati, sei sicuro?"
                    , "Esempio Software S.R.L - Google Calendar Sync"
                    , MessageBoxButtons.YesNo
                    , MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        AvviaSincro(true);
                    }
                    catch (Exception ex)
                    {
                        txtArea.AppendText(string.Format("Errore Reset: {0}", ex.Message) + DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
                        txtArea.AppendText(Environment.NewLine);
                    }
                    // The cursor is set back to default whether or not starting the reset failed.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        #endregion EVENTI CONTROLLI

        #region METODI

        /// <summary>
        /// Joins the RowError text of every Utenti row that has errors, each followed by a newline.
        /// It returns an empty string when no row has errors.
        /// </summary>
        private string GetErrors()
        {
            string _errors = "";

            foreach (DataRow r in dataSetConfig1.Utenti.Rows)
                if (r.HasErrors)
                {
                    _errors += r.RowError;
                    _errors += Environment.NewLine;
                }

            return _errors;
        }

        /// <summary>
        /// Recreates a user's calendar: it deletes the old one, creates a new one with the same
        /// summary and description, copies sharing and colours, and stores the new id in
        /// ur.idcalendario. If GetService returns null, nothing is done apart from setting the
        /// cursor.
        /// </summary>
        private void ResetCalendario(DataSetConfig.UtentiRow ur)
        {
            Cursor.Current = Cursors.WaitCursor;

            service = GUtils.GetService(ur.email);

            if (service != null)
            {
                // The ACL and the calendar-list entry are read before deletion, because they
                // cannot be read once the calendar is gone.
                Acl calAcl = service.Acl.List(ur.idcalendario).Execute();
                CalendarListEntry voceCalendario = service.CalendarList.Get(ur.idcalendario).Execute();
                if (voceCalendario != null)
                {
                    string deletecal = service.Calendars.Delete(ur.idcalendario).Execute();

                    // A non-empty response from the delete is shown to the user and thrown as an
                    // exception, so the new calendar is not created.
                    if (!string.IsNullOrEmpty(deletecal))
                    {
                        MessageBox.Show(deletecal
                            , "Esempio Software S.R.L - Google Calendar Sync"
                            , MessageBoxButtons.OK
                            , MessageBoxIcon.Information);
                        throw new Exception(deletecal);
                    }

                    Google.Apis.Calendar.v3.Data.Calendar newcal = new Google.Apis.Calendar.v3.Data.Calendar();
                    newcal.Summary = voceCalendario.Summary;
                    newcal.Description = voceCalendario.Description ?? "";
                    newcal.TimeZone = Program.timeZone;
                    Google.Apis.Calendar.v3.Data.Calendar calendarioCreato = service.Calendars.Insert(newcal).Execute();
                    // salvo id calendario
                    ur.idcalendario = calendarioCreato.Id;
                    if (!string.IsNullOrEmpty(calendarioCreato.Summary))
                        ur.calendario = calendarioCreato.Summary;

                    // The owner rule is skipped because the account creating the calendar already
                    // owns it. Each other rule is re-inserted on the new calendar without sending
                    // notifications.
                    foreach (AclRule regola in from x in calAcl.Items where x.Role != "owner" select x)
                    {
                        var _insertReq = service.Acl.Insert(regola, calendarioCreato.Id);
                        _insertReq.SendNotifications = false;
                        _insertReq.Execute();
                    }

                    // The colours of the old list entry are copied onto the new calendar's list
                    // entry.
                    if (calendarioCreato != null)
                    {
                        CalendarListEntry voceCalendarioCreato = service.CalendarList.Get(calendarioCreato.Id).Execute();
                        voceCalendarioCreato.ColorId = voceCalendario.ColorId;
                        voceCalendarioCreato.BackgroundColor = voceCalendario.BackgroundColor;
                        voceCalendarioCreato.ForegroundColor = voceCalendario.ForegroundColor;
                        var aggiornaColore = service.CalendarList.Update(voceCalendarioCreato, calendarioCreato.Id);
                        // The hex colours (auto-compile gives each doctor's calendar its own) are taken only with ColorRgbFormat.
                        aggiornaColore.ColorRgbFormat = true;
                        aggiornaColore.Execute();
                    }
                }
                else
                    throw new Exception("Il codice identificativo del calendario non esiste!");
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Starts the periodic countdown without changing the current value of secondi.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            timerSync.Start();
        }

        /// <summary>
        /// Stops the countdown. A sync that is already running in the worker is not affected.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            timerSync.Stop();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose. The base Form cleanup
            // always runs.
            if (disposing)
            {
                if (components != null) { components.Dispose(); }
            }

            base.Dispose(disposing);
        }
        #endregion //metodi
    }
}
