/*
 * Runs one synchronisation pass for a single configured user. One side is the local appointment
 * tables, reached through ODBC; the other is a Google Calendar calendar. EseguiOperazioni reloads
 * the appucale tracking rows and settles rows where both sides have a pending operation by
 * comparing timestamps. It then dispatches on db_operaca, which writes into the Appunta table, or
 * on db_operaqu, which sends requests through the Calendar API service. Successful branches update
 * appucale themselves or hand the returned event to AggiornoAppucaleModificheOnline, add a
 * LogSincroRow, report through bgWorker and bump form-level counters, while query text, command,
 * connection and lookup results travel through fields shared by all branches. Failures caught by
 * the general handlers are stored as negated codes with the message, then turned positive again at
 * the end of the same iteration when the row carries a KO response and a non-empty db_xxcode, so
 * the row is tried again on a later pass.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Google.Apis.Calendar.v3.Data;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// On .NET Framework 4 and later, corrupted-state exceptions such as
        /// AccessViolationException are not delivered to managed catch blocks unless the method
        /// carries this attribute, so it is what lets the AccessViolationException handlers in
        /// every branch below run at all. The method reads uteRow.medico, studio, calendario,
        /// idcalendario and telefono. It relies on form state being ready before the call: service,
        /// bgWorker, percorsoQuaderno, inizioSincro, dataSetUser1.appunta, dataSetDati1.pazienti
        /// and the AGENDAMEDICI and AGENDASTUDI tables of dataSetConfigQuaderno1.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        private void EseguiOperazioni(DataSetConfig.UtentiRow uteRow)
        {
            // app holds the Appunta row matched for the current appucale row and e holds the
            // calendar event being built or returned. Both are reassigned inside the branches and
            // are not reset between iterations of the loop, so a branch must load its own value
            // before reading them.
            DataSetUser.appuntaRow app = null;
            Event e;
            // inizioBlocco and richiesteAlSecondo start at the current time and zero. They are
            // passed by reference to every ControlloQuota call placed before a Calendar API
            // request, so whatever that method does to them carries over from one request to the
            // next for the whole pass, across all rows.
            DateTime inizioBlocco = DateTime.Now;
            int richiesteAlSecondo = 0;

            // Fill adds to whatever the table already holds, or merges by primary key when one is
            // defined. Clearing first means the loop below works only on rows read in this call.
            // Changes made to these in-memory rows are never pushed back through the adapter;
            // every change that must reach the database is sent with an explicit UPDATE or DELETE.
            dataSetUser1.appucale.Clear();

            // The connection is stored in the form field odbcConnectionUser and disposed when the
            // using block ends. Every branch below creates a fresh one in the same field, so
            // between branches the field refers to a disposed connection. Fill opens a closed
            // connection itself and closes it again when done.
            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
            {
                new DataSetUserTableAdapters.appucaleTableAdapter { Connection = odbcConnectionUser }.Fill(dataSetUser1.appucale);
            }

            /*SYNC = OP. APP
                        0   0   Nessuna azione richiesta
                        1   0   Inserisci appuntamento su sistema esterno
                        2   0   Aggiorna (o elimina se non esiste piu su quaderno) appuntamento su sistema esterno
                        3   0   Cancella appuntamento su sistema esterno
                        4   0   Sposta appuntamento su sistema esterno
                        0   1   Inserisci appuntamento su quaderno
                        0   2   Aggiorna appuntamento su quaderno
                        0   3   Cancella appuntamento su quaderno
                        0   4   Sposta appuntamento su quaderno
             */

            foreach (DataSetUser.appucaleRow appucale in dataSetUser1.appucale)
            {
                // Rows whose codes add up to zero skip the whole dispatch. For the usual
                // non-negative codes that means both are zero. Codes can be negative after a
                // failure, though: a row holding -1 and 1 also sums to zero, skips every branch,
                // and goes straight to the retry reset at the end of the loop body.
                if (appucale.db_operaca + appucale.db_operaqu != 0)
                {
                    // When both sides have a pending operation, only one survives. If db_datatam
                    // is newer than or equal to db_caupdat, the calendar-side code is dropped;
                    // otherwise the quaderno-side code is dropped. Equal timestamps therefore keep
                    // db_operaqu. After this step at most one of the two codes is non-zero, which
                    // is what makes the two dispatch blocks below mutually exclusive.
                    if (appucale.db_operaca != 0 && appucale.db_operaqu != 0)
                    {
                        //entrambi hanno un'operazione: vince la modifica più recente, l'altra si azzera
                        if (appucale.db_datatam >= appucale.db_caupdat)
                        {
                            // Clearing the code in memory makes the checks below take the
                            // db_operaqu path in this same iteration. The UPDATE persists the
                            // change so the next Fill does not bring the dropped operation back.
                            appucale.db_operaca = 0;

                            //aggiorno in tabella appucale per togliere l'eliminazione
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                // The statement has a single ? marker. With CommandType.Text the
                                // ODBC provider binds parameters by position, not by name, so the
                                // one value added through AggiungiParametro fills that marker. The
                                // WHERE on db_xxcode touches every appucale row carrying that
                                // value.
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_operaca = 0 ");
                                qry.Append(" WHERE db_xxcode = ? ; ");
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;
                                AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                // The connection is new here, so it must be opened before
                                // ExecuteNonQuery; running a command on a closed connection
                                // throws.
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // Mirror of the case above: the calendar side is newer, so the
                            // quaderno-side code is cleared in memory and in the table, and the
                            // db_operaca path below handles the row.
                            appucale.db_operaqu = 0; //AZZERA OPERAZIONE SUL QUADERNO

                            //AZZERO IN TABELLA appucale
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_operaqu = 0 ");
                                qry.Append(" WHERE db_xxcode = ? ; ");
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;
                                AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                    }

                    // The calendar-side block runs only when db_operaca is still non-zero and
                    // db_operaqu is zero. Each of its four sub-branches also requires the row to
                    // belong to this user's doctor. Insert and move compare db_capixel, while
                    // update and delete compare db_apmedic. Rows for other doctors, and negative
                    // codes left by failures, match none of them and pass through untouched.
                    if (appucale.db_operaca != 0 && appucale.db_operaqu == 0)
                    {
                        //inserimento appuntamento/nota su quaderno studio
                        if (appucale.db_operaca == 1 && !appucale.Isdb_capixelNull() && appucale.db_capixel == uteRow.medico)
                        {
                            // The connection is opened inside the try at the first write and then
                            // reused by the later statements and the table adapter. The catch
                            // below also writes with it, which is why several places test its
                            // State before opening.
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                try
                                {
                                    //CARICA PAZIENTE
                                    paziente = dataSetDati1.pazienti.Where(x => x.db_panome.Trim().Equals(appucale.db_cadescr.Trim(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                                    //INSERIMENTO
                                    appucale.db_xxcode = GUtils.GetXXCode(percorsoQuaderno);
                                    note = GUtils.SanificaPerDbf(appucale.db_casumma);
                                    // The cleaned summary is split on the literal text ' + ' with
                                    // empty pieces removed. For example, ab' + 'cd yields the two
                                    // pieces ab and cd. An empty note yields no pieces at all,
                                    // which is why the branches below fall back to the whole note
                                    // when the array is empty.
                                    noteArray = note.Split(new[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                                    // The 18 columns listed here line up one-to-one with the 18
                                    // values appended below. Five of the values are ? markers,
                                    // bound in this order: date, patient code, inizioSincro date,
                                    // inizioSincro and db_xxcode. Every other value is written
                                    // inline into the text. Adding or reordering a column means
                                    // keeping the column list, the value list and the parameter
                                    // order aligned.
                                    qry = new StringBuilder("INSERT INTO Appunta( db_apdata , db_aporein, db_aporeou,db_apstudi,db_apmedic,db_appacod,db_apdescr,db_note,db_guardia ,");
                                    qry.Append(" db_apprior,db_apopzio, db_apritar, db_apassis, db_apdatai, db_aprichi,db_applcod,db_datatim,db_xxcode )");
                                    qry.Append("VALUES ( ");
                                    qry.Append(" ? , ");
                                    // decimal.ToString follows the current culture, so under a
                                    // comma culture 9.30 prints as 9,30. Replacing the comma gives
                                    // the SQL literal 9.30. As the conversions further down show,
                                    // the value is read as hours.minutes, so 9.30 means 09:30.
                                    qry.Append(appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                    qry.Append(appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                    // Studio and doctor come from uteRow as numeric literals, so
                                    // the new appointment is filed under the configured user's
                                    // doctor and studio, not under the calendar row's own values.
                                    qry.Append(uteRow.studio + " , ");
                                    qry.Append(uteRow.medico + " , ");
                                    qry.Append(" ? , ");
                                    // The description is placed inline between single quotes after
                                    // passing through GUtils.SanificaPerDbf; it is not bound as a
                                    // parameter.
                                    qry.Append(" '" + GUtils.SanificaPerDbf(appucale.db_cadescr) + "' , ");

                                    // Only the first note piece goes into the INSERT. The
                                    // remaining pieces are appended afterwards by the UPDATE
                                    // statements built below.
                                    if (noteArray.Length > 0)
                                    {
                                        qry.Append(" '" + noteArray[0] + "' , ");
                                    }
                                    else
                                    {
                                        qry.Append(" '" + note + "' , ");
                                    }

                                    // Constant values fill the remaining columns: db_guardia 'V',
                                    // db_apprior 0, empty db_apopzio and db_apritar, db_apassis 0,
                                    // db_aprichi 0 and empty db_applcod. Every appointment
                                    // inserted by this branch gets these values.
                                    qry.Append(" 'V' , ");
                                    qry.Append(" 0, ");
                                    qry.Append(" '' , ");
                                    qry.Append(" '' , ");
                                    qry.Append(" 0 , ");
                                    qry.Append(" ? , ");
                                    qry.Append(" 0 , ");
                                    qry.Append(" '' , ");
                                    qry.Append(" ? , ");
                                    qry.Append(" ? ");
                                    qry.Append(" ); ");

                                    // Each extra note piece adds one statement of the form UPDATE
                                    // Appunta SET db_note = db_note + piece WHERE db_xxcode = ?,
                                    // so the pieces are concatenated in order onto the note
                                    // written by the INSERT. The INSERT and all these UPDATEs are
                                    // sent together as one command text separated by semicolons.
                                    if (noteArray.Length > 1)
                                    {
                                        for (int i = 1; i < noteArray.Length; i++)
                                        {
                                            qry.Append(" UPDATE Appunta SET  ");
                                            qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                                            qry.Append(" WHERE db_xxcode = ? ; ");
                                        }
                                    }

                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    // Parameters must be added in the same order as the ? markers.
                                    // The first is typed Date, so only the day of db_cadata is
                                    // stored. The names given here are labels only;
                                    // AggiungiParametro keeps numbering from Parameters.Count, so
                                    // after these four the db_xxcode parameter becomes @p5.
                                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                    AggiungiParametro(odbcCmd, paziente != null && !string.IsNullOrEmpty(paziente.db_code) ? paziente.db_code.Trim() : "");
                                    odbcCmd.Parameters.Add("@p3", OdbcType.Date).Value = inizioSincro.Date;
                                    odbcCmd.Parameters.Add("@p4", OdbcType.DateTime).Value = inizioSincro;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    // One more db_xxcode is bound for each appended UPDATE. For
                                    // three note pieces this gives five INSERT parameters plus two
                                    // more, seven in all, matching the seven ? markers.
                                    for (int i = 1; i < noteArray.Length; i++)
                                    {
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    }

                                    odbcConnectionUser.Open();
                                    odbcCmd.ExecuteNonQuery();
                                    // The counter is incremented only after the INSERT has
                                    // executed without throwing.
                                    apInseritiOff++;
                                    // A user row with doctor 0 and studio 0 is handled as a
                                    // daily-notes calendar. Its log entry uses the fixed label
                                    // Note giornaliere and carries no times. The last log argument
                                    // records whether the summary holds any non-blank text.
                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Inserimento", "Quaderno",
                                            "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "",
                                            !string.IsNullOrWhiteSpace(appucale.db_casumma));
                                        // percentuale++ reports the current value and then
                                        // advances it. The field is shared by every progress
                                        // report in the pass.
                                        bgWorker.ReportProgress(percentuale++, string.Format("Nota inserita offline: {0}", appucale.db_cadata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        // The log entry takes the doctor description from the
                                        // AGENDAMEDICI row with the user's doctor code. Times are
                                        // formatted with 00.00 and any comma turned into a colon,
                                        // so 9.3 becomes 09,30 and then 09:30 under a comma
                                        // culture, while a dot culture leaves 09.30.
                                        dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                            uteRow.calendario, "Inserimento", "Quaderno", appucale.db_cadescr.Trim(),
                                            appucale.db_cadata.ToString("dd/MM/yyyy"),
                                            appucale.db_caorein.ToString("00.00").Replace(",", ":"),
                                            appucale.db_caoreou.ToString("00.00").Replace(",", ":"),
                                            !string.IsNullOrWhiteSpace(appucale.db_casumma));
                                        bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento inserito offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy")));
                                    }

                                    // The tracking row is closed as handled with db_stato 9, and
                                    // the newly generated db_xxcode is stored in it. The WHERE
                                    // uses db_caid and db_caidcal because the stored row does not
                                    // yet carry the new db_xxcode.
                                    appucale.db_operaca = 0;
                                    appucale.db_stato = 9;
                                    //aggiorno in tabella appucale                        
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = 0, ");
                                    qry.Append(" db_stato = 9, ");
                                    qry.Append(" db_xxcode = ? ");
                                    qry.Append(" WHERE db_caid = ? AND db_caidcal = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    AggiungiParametro(odbcCmd, appucale.db_caid);
                                    AggiungiParametro(odbcCmd, appucale.db_caidcal);
                                    // The connection is already open from the INSERT. Calling Open
                                    // on an open connection throws InvalidOperationException, so
                                    // the state is tested first; the same test recurs wherever a
                                    // connection may or may not be open yet.
                                    if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                    {
                                        odbcConnectionUser.Open();
                                    }
                                    odbcCmd.ExecuteNonQuery();

                                    // The inserted row is read back by its new db_xxcode through a
                                    // table adapter that shares the open connection. This gives
                                    // the values as stored, including the day written from the
                                    // first parameter and the two time columns.
                                    DataSetUserTableAdapters.appuntaTableAdapter appuntaTableAdapter = new DataSetUserTableAdapters.appuntaTableAdapter();
                                    appuntaTableAdapter.Connection = odbcConnectionUser;
                                    app = appuntaTableAdapter.GetDataByXXCode(appucale.db_xxcode).FirstOrDefault();

                                    try
                                    {
                                        // Times are stored as hours.minutes decimals. Negative
                                        // values are clamped to zero first. Formatting with 00.00
                                        // always puts the hour digits at positions 0 and 1 and the
                                        // minutes at 3 and 4, whatever the separator. So 9.30
                                        // gives 09.30 and then 9 h 30 min, and 12.5 gives 12.50
                                        // and then 12:50, not 12:30. The TimeSpan constructor
                                        // accepts minutes above 59, so 9.75 becomes 10:15.
                                        if (app.db_aporein < 0)
                                        {
                                            app.db_aporein = 0;
                                        }
                                        timeIn = new TimeSpan(Convert.ToInt16(app.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(app.db_aporein.ToString("00.00").Substring(3, 2)), 0);
                                    }
                                    catch (Exception eu) /* eccezione di ambito generale */
                                    {
                                        Program.logger.Error("Errore conversione decimal db_aporein in datetime " +
                                                             eu.Message + " : " + app.db_aporein);
                                        bgWorker.ReportProgress(percentuale,
                                            "Errore conversione valore in orario: " + app.db_aporein);
                                        timeIn = new TimeSpan(0, 0, 0);
                                    }

                                    try
                                    {

                                        // The end time goes through the same clamp, the same
                                        // hours.minutes split and the same midnight fallback as
                                        // the start time.
                                        if (app.db_aporeou < 0)
                                        {
                                            app.db_aporeou = 0;
                                        }
                                        timeOut = new TimeSpan(Convert.ToInt16(app.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(app.db_aporeou.ToString("00.00").Substring(3, 2)), 0);
                                    }
                                    catch (Exception eu) /* eccezione di ambito generale */
                                    {
                                        Program.logger.Error("Errore conversione decimal db_aporeou in datetime " +
                                                             eu.Message + " : " + app.db_aporeou);
                                        bgWorker.ReportProgress(percentuale,
                                            "Errore conversione valore in orario: " + app.db_aporeou);
                                        timeOut = new TimeSpan(0, 0, 0);
                                    }

                                    // db_apdata keeps its day and takes the start time.
                                    // db_apdataou is then built from the already updated
                                    // db_apdata, so both fall on the same day: a day D with 9.30
                                    // and 10.15 gives D 09:30 and D 10:15.
                                    app.db_apdata = new DateTime(app.db_apdata.Year, app.db_apdata.Month, app.db_apdata.Day,
                                        timeIn.Hours, timeIn.Minutes, 0);
                                    app.db_apdataou = new DateTime(app.db_apdata.Year, app.db_apdata.Month, app.db_apdata.Day,
                                        timeOut.Hours, timeOut.Minutes, 0);

                                    //AGGIORNO QUADERNO
                                    ModificaAppuntaDaQuaderno(uteRow, app);

                                    // The event is fetched by its trimmed db_caid from the user's
                                    // calendar, in Program.timeZone, marked confirmed, and given a
                                    // sequence one above the stored db_caseque, so a stored 3
                                    // becomes 4. Each request is preceded by its own
                                    // ControlloQuota call.
                                    ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                    getRequest = service.Events.Get(uteRow.idcalendario, appucale.db_caid.Trim());
                                    getRequest.TimeZone = Program.timeZone;
                                    e = getRequest.Execute();
                                    e.Status = "confirmed";
                                    e.Sequence = Convert.ToInt32(appucale.db_caseque) + 1;

                                    // ExtendedProperties is replaced as a whole rather than
                                    // edited. Update sends the full event, so afterwards the event
                                    // carries exactly these two shared keys: pixel set to the
                                    // doctor code, and xxcode linking it to the new Appunta row.
                                    Dictionary<string, string> sharedExtendedProperty = new Dictionary<string, string>();
                                    sharedExtendedProperty.Add("pixel", uteRow.medico.ToString());
                                    sharedExtendedProperty.Add("xxcode", appucale.db_xxcode);
                                    e.ExtendedProperties = new Event.ExtendedPropertiesData
                                    {
                                        Shared = sharedExtendedProperty
                                    };

                                    ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                    // Update returns the event as the server stored it, and that
                                    // result, not the local copy, is passed on with the label
                                    // describing the change.
                                    updateReq = service.Events.Update(e, uteRow.idcalendario, appucale.db_caid.Trim());
                                    e = updateReq.Execute();
                                    AggiornoAppucaleModificheOnline(uteRow, appucale, e, "modificato su calendar");
                                }
                                catch (AccessViolationException dbe)
                                {
                                    errIns++;
                                    Program.logger.Error("Errore DB: " + dbe.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, dbe.Message);
                                }
                                catch (Exception ex) /* eccezione di ambito generale */
                                {
                                    errIns++;
                                    Program.logger.Error("Errore: " + ex.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    appucale.db_operaca = -1;
                                    appucale.db_respons = "KO";

                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = -1, ");
                                    // The exception message is written inline between quotes after
                                    // SanificaPerDbf, like the other text values.
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', ");
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_caid = ? AND db_caidcal = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_caid);
                                    AggiungiParametro(odbcCmd, appucale.db_caidcal);
                                    // The failure may have happened before the connection was ever
                                    // opened, for example during the patient lookup, so its state
                                    // is checked before writing.
                                    if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                    {
                                        odbcConnectionUser.Open();
                                    }
                                    odbcCmd.ExecuteNonQuery();

                                    // A failure message matching the calendar kind is reported and
                                    // percentuale advances. The raw exception message then follows
                                    // without advancing it.
                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore inserimento nota offline: {0}", appucale.db_cadata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore inserimento appuntamento offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy")));
                                    }

                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                        }

                        //modifica appuntamento su calendario
                        if (appucale.db_operaca == 2 && !appucale.Isdb_apmedicNull()
                            && appucale.db_apmedic == uteRow.medico)
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                try
                                {
                                    //PROVO A TROVARE IL PAZIENTE TRAMITE il record appunta
                                    app = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();
                                    if (app != null)
                                    {
                                        // The patient is found by a case-insensitive match between
                                        // db_code and the appointment's db_appacod.
                                        paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(app.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                        if (paziente != null)
                                        {
                                            // Initials take the first letter of each non-blank
                                            // word, upper-cased and followed by a dot. ALFA  BETA
                                            // splits into ALFA, an empty string and BETA, and
                                            // gives A.B. iniziali is a shared field that is only
                                            // reassigned when a patient is found; with no patient
                                            // it keeps whatever value it already held.
                                            iniziali = "";
                                            string[] list = paziente.db_panome.Trim().Split(' ');
                                            for (int i = 0; i < list.Length; i++)
                                            {
                                                string word = list[i];
                                                if (!string.IsNullOrEmpty(word.Trim()))
                                                {
                                                    iniziali += word.Trim().Substring(0, 1).ToUpper() + ".";
                                                }
                                            }
                                        }
                                        // The phone number is looked up only when the user row
                                        // enables telefono and a patient was found; otherwise it
                                        // is empty and nothing is stripped from the note.
                                        if (paziente != null && uteRow.telefono)
                                        {
                                            telefono = GUtils.TrovaTelefono(paziente);
                                        }
                                        else
                                        {
                                            telefono = "";
                                        }

                                        // Every occurrence of the patient's phone text is removed
                                        // from the calendar summary before it becomes the note.
                                        noteTmp = appucale.db_casumma;
                                        if (!string.IsNullOrEmpty(telefono))
                                        {
                                            noteTmp = noteTmp.Replace(telefono, "");
                                        }

                                        // When the calendar title differs from the Appunta
                                        // description, the note gains a prefix (Nome inserito su
                                        // internet: followed by the title and a CRLF), unless the
                                        // title equals the patient's initials. For a patient ALFA
                                        // BETA, a title A.B. adds no prefix, while Beta A. does.
                                        if (app.db_apdescr.Trim() != appucale.db_cadescr.Trim())
                                        {
                                            if (appucale.db_cadescr.Trim() != iniziali) note = GUtils.SanificaPerDbf("Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + noteTmp);
                                            else note = GUtils.SanificaPerDbf(noteTmp);
                                        }
                                        else
                                        {
                                            note = GUtils.SanificaPerDbf(noteTmp);
                                        }

                                        // The note is split on the literal text ' + ', and the
                                        // pieces are written through the same
                                        // first-piece-then-append pattern as the insert branch.
                                        noteArray = note.Split(new[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                                        // The UPDATE rewrites the note, the day and the start and
                                        // end times. The description, doctor and studio of the
                                        // Appunta row are left as they are.
                                        qry = new StringBuilder("UPDATE Appunta SET ");

                                        if (noteArray.Length > 0)
                                        {
                                            qry.Append(" db_note = '" + noteArray[0] + "' , ");
                                        }
                                        else
                                        {
                                            qry.Append(" db_note = '" + note + "' , ");
                                        }

                                        qry.Append(" db_apdata = ? , ");
                                        qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");

                                        if (noteArray.Length > 1)
                                        {
                                            for (int i = 1; i < noteArray.Length; i++)
                                            {
                                                qry.Append(" UPDATE Appunta SET  ");
                                                qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                                                qry.Append(" WHERE db_xxcode = ? ; ");
                                            }
                                        }

                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        // Binding order: the day for db_apdata, then db_xxcode for
                                        // the main WHERE, then one more db_xxcode for each
                                        // appended note UPDATE.
                                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        for (int i = 1; i < noteArray.Length; i++)
                                        {
                                            AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        }

                                        // This branch's connection is new, so this is its first
                                        // Open.
                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                        apModificatiOff++;

                                        // For the daily-notes calendar the log shows the day as
                                        // old -> new when the stored db_apdata differs from
                                        // db_cadata, and otherwise just the new day.
                                        if (uteRow.medico == 0 && uteRow.studio == 0)
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Modifica", "Quaderno",
                                                "Note giornaliere", appucale.db_apdata != appucale.db_cadata ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy"), "", "",
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++, string.Format("Note aggiornate offline: {0} ", appucale.db_cadata.ToString("dd/MM/yyyy")));
                                        }
                                        else
                                        {
                                            // Title, day, start and end are each logged as old ->
                                            // new when the db_ap mirror column differs from its
                                            // db_ca counterpart, and otherwise only the new value.
                                            // For example, 9.30 against 10 shows 09:30 -> 10:00
                                            // under a comma culture.
                                            dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                                uteRow.calendario, "Modifica", "Quaderno",
                                                appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim() ? appucale.db_apdescr.Trim() + " -> " + appucale.db_cadescr.Trim() : appucale.db_cadescr.Trim(),
                                                appucale.db_apdata != appucale.db_cadata ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy"),
                                                appucale.db_aporein != appucale.db_caorein ? appucale.db_aporein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caorein.ToString("00.00").Replace(",", ":") : appucale.db_caorein.ToString("00.00").Replace(",", ":"),
                                                appucale.db_aporeou != appucale.db_caoreou ? appucale.db_aporeou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caoreou.ToString("00.00").Replace(",", ":") : appucale.db_caoreou.ToString("00.00").Replace(",", ":"),
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento aggiornato offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy")));
                                        }

                                        // The tracking row is rebuilt from the calendar values.
                                        // Its db_note comes from db_casumma alone, without the
                                        // phone stripping or the name prefix used for Appunta.
                                        // After this, the db_ap mirror columns equal the db_ca
                                        // ones, and the old -> new comparisons on the next pass
                                        // start from them.
                                        note = GUtils.SanificaPerDbf(appucale.db_casumma);
                                        noteArray = note.Split(new[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_operaca = 0, ");
                                        // db_stato 5 is written together with clearing db_operaca.
                                        qry.Append(" db_stato = 5 , ");
                                        if (noteArray.Length > 0)
                                        {
                                            qry.Append(" db_note = '" + noteArray[0] + "' , ");
                                        }
                                        else
                                        {
                                            qry.Append(" db_note = '" + note + "' , ");
                                        }
                                        qry.Append(" db_apdata = ? , ");
                                        qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_datatam = ? ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");

                                        if (noteArray.Length > 1)
                                        {
                                            for (int i = 1; i < noteArray.Length; i++)
                                            {
                                                qry.Append(" UPDATE appucale SET  ");
                                                qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                                                qry.Append(" WHERE db_xxcode = ? ; ");
                                            }
                                        }

                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                        // db_datatam takes db_datatim from the in-memory copy of
                                        // the Appunta row read before the UPDATE above; it is not
                                        // re-read from the database.
                                        odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = app.db_datatim;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        // As in the Appunta update, one extra db_xxcode is bound
                                        // for each appended note UPDATE, after the date, the
                                        // timestamp and the main key.
                                        for (int i = 1; i < noteArray.Length; i++)
                                        {
                                            AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        }

                                        if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                        {
                                            odbcConnectionUser.Open();
                                        }
                                        odbcCmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // With no Appunta row to update, the tracking row is
                                        // deleted. No counter is bumped and no log entry is
                                        // written for this case.
                                        qry = new StringBuilder("DELETE FROM appucale ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                                catch (AccessViolationException dbe)
                                {
                                    // The handler counts under errMod and logs, but leaves the
                                    // row's codes and response unchanged.
                                    errMod++;
                                    Program.logger.Error("Errore DB: " + dbe.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, dbe.Message);
                                }
                                catch (Exception ex) /* eccezione di ambito generale */
                                {
                                    errMod++;
                                    Program.logger.Error("Errore: " + ex.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    // The failed update is marked -2 in memory and, through a
                                    // WHERE on db_xxcode, in the table, with the message in
                                    // db_request; the reset below turns it back into 2.
                                    appucale.db_operaca = -2;
                                    appucale.db_respons = "KO";

                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = -2, ");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                    {
                                        odbcConnectionUser.Open();
                                    }
                                    odbcCmd.ExecuteNonQuery();

                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        // The failure message shows the stored db_apdata day
                                        // rather than the calendar day.
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore aggiornamento note offline: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore aggiornamento appuntamento offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }

                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                        }

                        //cancellazione appuntamento su quaderno
                        if (appucale.db_operaca == 3 && !appucale.Isdb_apmedicNull()
                            && appucale.db_apmedic == uteRow.medico)
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                try
                                {
                                    // When the Appunta row exists it is deleted by db_xxcode. The
                                    // tracking row then stays in appucale with db_stato 6 and its
                                    // mirror columns refreshed, instead of being removed.
                                    app = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();
                                    if (app != null)
                                    {
                                        qry = new StringBuilder("DELETE FROM Appunta ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                        apCancellatiOff++;

                                        if (uteRow.medico == 0 && uteRow.studio == 0)
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Cancellazione", "Quaderno",
                                                "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "",
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++, string.Format("Nota cancellata offline: {0}", appucale.db_cadata.Date.ToString("dd/MM/yyyy")));
                                        }
                                        else
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                                uteRow.calendario, "Cancellazione", "Quaderno", appucale.db_cadescr.Trim(),
                                                appucale.db_cadata.ToString("dd/MM/yyyy"),
                                                appucale.db_caorein.ToString("00.00").Replace(",", ":"),
                                                appucale.db_caoreou.ToString("00.00").Replace(",", ":"),
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento cancellato offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy")));
                                        }

                                        // The mirror refresh matches the update branch: the note
                                        // comes from db_casumma split into pieces, the day and
                                        // times come from the calendar columns, and db_datatam is
                                        // taken from the Appunta row read before the delete.
                                        note = GUtils.SanificaPerDbf(appucale.db_casumma);
                                        noteArray = note.Split(new[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_operaca = 0, ");
                                        qry.Append(" db_stato = 6 , ");
                                        if (noteArray.Length > 0)
                                        {
                                            qry.Append(" db_note = '" + noteArray[0] + "' , ");
                                        }
                                        else
                                        {
                                            qry.Append(" db_note = '" + note + "' , ");
                                        }
                                        qry.Append(" db_apdata = ? , ");
                                        qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_datatam = ?  ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");

                                        if (noteArray.Length > 1)
                                        {
                                            for (int i = 1; i < noteArray.Length; i++)
                                            {
                                                qry.Append(" UPDATE appucale SET  ");
                                                qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                                                qry.Append(" WHERE db_xxcode = ? ; ");
                                            }
                                        }

                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                        odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = app.db_datatim;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        for (int i = 1; i < noteArray.Length; i++)
                                        {
                                            AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        }

                                        if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                        {
                                            odbcConnectionUser.Open();
                                        }
                                        odbcCmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // If the Appunta row is already gone, only the tracking
                                        // row is deleted, with no log entry and no counter.
                                        qry = new StringBuilder("DELETE FROM appucale ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                                catch (AccessViolationException dbe)
                                {
                                    errCanc++;
                                    Program.logger.Error("Errore DB: " + dbe.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, dbe.Message);
                                }
                                catch (Exception ex) /* eccezione di ambito generale */
                                {
                                    errCanc++;
                                    Program.logger.Error("Errore: " + ex.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    // The failed delete is marked -3 with the message and KO, and
                                    // the reset below turns it back into 3.
                                    appucale.db_operaca = -3;
                                    appucale.db_respons = "KO";

                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = -3, ");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', ");
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                    {
                                        odbcConnectionUser.Open();
                                    }
                                    odbcCmd.ExecuteNonQuery();

                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        // This notes message formats the day as yyyy-MM-dd, unlike
                                        // the dd/MM/yyyy used in the other messages.
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione nota offline: {0}", appucale.db_apdata.Date.ToString("yyyy-MM-dd")));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione appuntamento offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }

                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                        }

                        //sposta appuntamento su mio calendario                   
                        if (appucale.db_operaca == 4 && !appucale.Isdb_capixelNull()
                            && appucale.db_capixel == uteRow.medico)
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                try
                                {
                                    //CERCO IL PAZIENTE
                                    app = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();
                                    // There is no else here: when no Appunta row matches, nothing
                                    // is written and the row keeps code 4 for a later pass.
                                    if (app != null)
                                    {
                                        paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(app.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                        // appAggiornato receives the row as read back after the
                                        // UPDATE, kept apart from app, which still holds the
                                        // values from before the move.
                                        DataSetUser.appuntaRow appAggiornato;

                                        if (paziente != null)
                                        {
                                            iniziali = "";
                                            string[] list = paziente.db_panome.Trim().Split(' ');
                                            for (int i = 0; i < list.Length; i++)
                                            {
                                                string word = list[i];
                                                if (!string.IsNullOrEmpty(word.Trim()))
                                                {
                                                    iniziali += word.Trim().Substring(0, 1).ToUpper() + ".";
                                                }
                                            }
                                        }

                                        if (paziente != null && uteRow.telefono)
                                        {
                                            telefono = GUtils.TrovaTelefono(paziente);
                                        }
                                        else
                                        {
                                            telefono = "";
                                        }

                                        // The note is built exactly as in the update branch: the
                                        // phone is stripped, and the name prefix is added only
                                        // when the title differs from both the description and the
                                        // initials.
                                        noteTmp = appucale.db_casumma;
                                        if (!string.IsNullOrEmpty(telefono))
                                        {
                                            noteTmp = noteTmp.Replace(telefono, "");
                                        }

                                        if (app.db_apdescr.Trim() != appucale.db_cadescr.Trim())
                                        {
                                            if (appucale.db_cadescr.Trim() != iniziali) note = GUtils.SanificaPerDbf("Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + noteTmp);
                                            else note = GUtils.SanificaPerDbf(noteTmp);
                                        }
                                        else
                                        {
                                            note = GUtils.SanificaPerDbf(noteTmp);
                                        }

                                        noteArray = note.Split(new[] { "' + '" }, StringSplitOptions.RemoveEmptyEntries);

                                        qry = new StringBuilder("UPDATE Appunta SET ");
                                        if (noteArray.Length > 0)
                                        {
                                            qry.Append(" db_note = '" + noteArray[0] + "' , ");
                                        }
                                        else
                                        {
                                            qry.Append(" db_note = '" + note + "' , ");
                                        }

                                        qry.Append(" db_apdata = ? , ");
                                        qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                        // Setting db_apmedic is the move itself: the appointment
                                        // is reassigned to the configured user's doctor.
                                        qry.Append(" db_apmedic = " + uteRow.medico + " ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");

                                        if (noteArray.Length > 1)
                                        {
                                            for (int i = 1; i < noteArray.Length; i++)
                                            {
                                                qry.Append(" UPDATE Appunta SET  ");
                                                qry.Append(" db_note = db_note + '" + noteArray[i] + "' ");
                                                qry.Append(" WHERE db_xxcode = ? ; ");
                                            }
                                        }

                                        // Binding order is the day for db_apdata, then db_xxcode
                                        // for the main WHERE, then one more db_xxcode for each
                                        // appended note UPDATE, as in the other Appunta writes.
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        for (int i = 1; i < noteArray.Length; i++)
                                        {
                                            AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        }

                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                        apModificatiOff++;

                                        if (uteRow.medico == 0 && uteRow.studio == 0)
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Spostamento", "Quaderno",
                                                "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "",
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++, string.Format("Note spostate offline: {0} ", appucale.db_cadata.ToString("dd/MM/yyyy")));
                                        }
                                        else
                                        {

                                            dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                                uteRow.calendario, "Spostamento", "Quaderno",
                                                appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim() ? appucale.db_apdescr.Trim() + " -> " + appucale.db_cadescr.Trim() : appucale.db_cadescr.Trim(),
                                                appucale.db_apdata != appucale.db_cadata ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy"),
                                                appucale.db_aporein != appucale.db_caorein ? appucale.db_aporein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caorein.ToString("00.00").Replace(",", ":") : appucale.db_caorein.ToString("00.00").Replace(",", ":"),
                                                appucale.db_aporeou != appucale.db_caoreou ? appucale.db_aporeou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caoreou.ToString("00.00").Replace(",", ":") : appucale.db_caoreou.ToString("00.00").Replace(",", ":"),
                                                appucale.db_casumma != appucale.db_note);
                                            bgWorker.ReportProgress(percentuale++,
                                                string.Format("Appuntamento spostato offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy")));
                                        }

                                        // Unlike the update branch, this branch clears the code
                                        // and sets db_stato 5 without refreshing the mirror
                                        // columns or the note in appucale.
                                        appucale.db_operaca = 0;
                                        appucale.db_stato = 5;
                                        //aggiorno in tabella appucale
                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_operaca = 0, ");
                                        qry.Append(" db_stato = 5 ");
                                        qry.Append(" WHERE db_xxcode = ? ; ");
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                        {
                                            odbcConnectionUser.Open();
                                        }
                                        odbcCmd.ExecuteNonQuery();

                                        // The moved row is read back from the database so the
                                        // times and day handed on below are the stored ones.
                                        DataSetUserTableAdapters.appuntaTableAdapter appuntaTableAdapter = new DataSetUserTableAdapters.appuntaTableAdapter();
                                        appuntaTableAdapter.Connection = odbcConnectionUser;
                                        appAggiornato = appuntaTableAdapter.GetDataByXXCode(appucale.db_xxcode).FirstOrDefault();


                                        try
                                        {
                                            // The same clamp, hours.minutes split and midnight
                                            // fallback used in the insert branch turn the stored
                                            // decimals into start and end times.
                                            if (appAggiornato.db_aporein < 0)
                                            {
                                                appAggiornato.db_aporein = 0;
                                            }
                                            timeIn = new TimeSpan(Convert.ToInt16(appAggiornato.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appAggiornato.db_aporein.ToString("00.00").Substring(3, 2)), 0);
                                        }
                                        catch (Exception eu) /* eccezione di ambito generale */
                                        {
                                            Program.logger.Error("Errore conversione decimal db_aporein in datetime " +
                                                                 eu.Message + " : " + appAggiornato.db_aporein);
                                            bgWorker.ReportProgress(percentuale,
                                                "Errore conversione valore in orario: " + appAggiornato.db_aporein);
                                            timeIn = new TimeSpan(0, 0, 0);
                                        }

                                        try
                                        {

                                            if (appAggiornato.db_aporeou < 0)
                                            {
                                                appAggiornato.db_aporeou = 0;
                                            }
                                            timeOut = new TimeSpan(Convert.ToInt16(appAggiornato.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appAggiornato.db_aporeou.ToString("00.00").Substring(3, 2)), 0);
                                        }
                                        catch (Exception eu) /* eccezione di ambito generale */
                                        {
                                            Program.logger.Error("Errore conversione decimal db_aporeou in datetime " +
                                                                 eu.Message + " : " + appAggiornato.db_aporeou);
                                            bgWorker.ReportProgress(percentuale,
                                                "Errore conversione valore in orario: " + appAggiornato.db_aporeou);
                                            timeOut = new TimeSpan(0, 0, 0);
                                        }

                                        // Start and end are set on the day already in db_apdata,
                                        // the end built from the updated start so both share one
                                        // day.
                                        appAggiornato.db_apdata = new DateTime(appAggiornato.db_apdata.Year, appAggiornato.db_apdata.Month, appAggiornato.db_apdata.Day,
                                            timeIn.Hours, timeIn.Minutes, 0);
                                        appAggiornato.db_apdataou = new DateTime(appAggiornato.db_apdata.Year, appAggiornato.db_apdata.Month, appAggiornato.db_apdata.Day,
                                            timeOut.Hours, timeOut.Minutes, 0);

                                        // The reloaded row goes to ModificaAppuntaDaQuaderno
                                        // before the calendar event is updated.
                                        ModificaAppuntaDaQuaderno(uteRow, appAggiornato);

                                        // The event is fetched, confirmed and given the next
                                        // sequence. Only the pixel key inside the existing shared
                                        // properties is changed, so the event must already carry
                                        // ExtendedProperties with a Shared dictionary; without
                                        // one, this access throws and the general catch marks the
                                        // row -4.
                                        ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                        getRequest = service.Events.Get(uteRow.idcalendario, appucale.db_caid.Trim());
                                        getRequest.TimeZone = Program.timeZone;
                                        e = getRequest.Execute();
                                        e.Status = "confirmed";
                                        e.Sequence = Convert.ToInt32(appucale.db_caseque) + 1;
                                        e.ExtendedProperties.Shared["pixel"] = uteRow.medico.ToString();

                                        // The full event is sent back with Update, and the
                                        // returned result is passed on with the label for a move.
                                        ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                        updateReq = service.Events.Update(e, uteRow.idcalendario, appucale.db_caid.Trim());
                                        e = updateReq.Execute();

                                        AggiornoAppucaleModificheOnline(uteRow, appucale, e, "spostato su quaderno");
                                    }
                                }
                                catch (AccessViolationException dbe)
                                {
                                    errMod++;
                                    Program.logger.Error("Errore DB: " + dbe.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, dbe.Message);
                                }
                                catch (Exception ex) /* eccezione di ambito generale */
                                {
                                    errMod++;
                                    Program.logger.Error("Errore: " + ex.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    // The failed move is marked -4 with the message and KO, and
                                    // the reset below turns it back into 4.
                                    appucale.db_operaca = -4;
                                    appucale.db_respons = "KO";

                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = -4, ");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    if (odbcConnectionUser.State != System.Data.ConnectionState.Open)
                                    {
                                        odbcConnectionUser.Open();
                                    }
                                    odbcCmd.ExecuteNonQuery();

                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore spostamento note offline: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore spostamento appuntamento offline: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }

                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                        }
                    }

                    /*SYNC
0 = Nessuna azione richiesta
operazione app
1 = Inserisci appuntamento su sistema esterno
2 = Aggiorna (o elimina se non esiste piu su quaderno) appuntamento su sistema esterno
3 = Cancella appuntamento su sistema esterno
4 = Sposta appuntamento su sistema esterno

operazione calendario
1 = Inserisci appuntamento su quaderno
2 = Aggiorna appuntamento su quaderno
3 = Cancella appuntamento su quaderno
4 = Sposta appuntamento su quaderno*/

                    if (appucale.db_operaca == 0 && appucale.db_operaqu != 0)
                    {
                        //inserimento su calendario
                        if (appucale.db_operaqu == 1 && !appucale.Isdb_apmedicNull()
                            && appucale.db_apmedic == uteRow.medico)
                        {
                            try
                            {
                                // The shared properties pixel (the appointment's doctor) and
                                // xxcode tie the new event to its Appunta row. The calendar-side
                                // branches rely on these values: insert and move match db_capixel
                                // against the doctor.
                                var sharedExtendedProperty = new Dictionary<string, string>();
                                sharedExtendedProperty.Add("pixel", appucale.db_apmedic.ToString());
                                sharedExtendedProperty.Add("xxcode", appucale.db_xxcode);
                                var extendedProperty = new Event.ExtendedPropertiesData
                                {
                                    Shared = sharedExtendedProperty
                                };

                                // Title and description come from the trimmed db_apdescr and
                                // db_note.
                                e = new Event()
                                {
                                    Summary = appucale.db_apdescr.Trim(),
                                    Description = appucale.db_note.Trim(),
                                    ExtendedProperties = extendedProperty
                                };

                                // Doctor code 0 produces an all-day event whose start and end are
                                // both the appointment day as yyyy-MM-dd. Any other code produces
                                // a timed event placed at the AGENDASTUDI description for
                                // db_apstudi, with an empty string when that description is null.
                                if (appucale.db_apmedic == 0)
                                {
                                    e.Start = new EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                    e.End = new EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                }
                                else
                                {
                                    e.Location = dataSetConfigQuaderno1.AGENDASTUDI.Where(y => y.db_code == appucale.db_apstudi).FirstOrDefault().db_agstdescr ?? "";

                                    // Times use the same hours.minutes split as elsewhere (9.30
                                    // becomes 09:30 on db_apdata's day, in Program.timeZone) but
                                    // without the clamp or fallback. A value that fails conversion
                                    // throws, and the catch below marks the row -1.
                                    e.Start = new EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                            Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)),
                                            Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0),
                                        TimeZone = Program.timeZone
                                    };
                                    e.End = new EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                            Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)),
                                            Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0),
                                        TimeZone = Program.timeZone
                                    };
                                }

                                ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                // Insert returns the created event, including the id assigned by
                                // the service; it replaces e and is passed on below.
                                e = service.Events.Insert(e, uteRow.idcalendario).Execute();

                                apInseritiOn++;
                                // Here the notes-or-appointment choice is made on the row's
                                // db_apmedic, not on the user row's doctor and studio.
                                if (appucale.db_apmedic == 0)
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Inserimento", "Google",
                                        "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", appucale.db_casumma != appucale.db_note);

                                    bgWorker.ReportProgress(percentuale++, string.Format("Nota inserita online: {0}", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                else
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                        uteRow.calendario, "Inserimento", "Google", appucale.db_apdescr.Trim(),
                                        appucale.db_apdata.ToString("dd/MM/yyyy"), appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"),
                                        appucale.db_casumma != appucale.db_note);
                                    bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento inserito online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }

                                AggiornoAppucaleModificheOnline(uteRow, appucale, e, "inserito su calendar");
                            }
                            catch (AccessViolationException dbe)
                            {
                                errIns++;
                                Program.logger.Error("Errore DB: " + dbe.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                bgWorker.ReportProgress(percentuale, dbe.Message);
                            }
                            catch (Exception ex) /* eccezione di ambito generale */
                            {
                                // The failed insert is marked -1 on db_operaqu with the message
                                // and KO. This branch has no open connection, so a new one is
                                // created just for this UPDATE.
                                errIns++;
                                Program.logger.Error("Errore: " + ex.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                appucale.db_operaqu = -1;
                                appucale.db_respons = "KO";
                                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                                {
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaqu  = -1 ,");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    odbcConnectionUser.Open();
                                    odbcCmd.ExecuteNonQuery();
                                }
                                if (appucale.db_apmedic == 0)
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore inserimento nota online: {0}", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore inserimento appuntamento online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                bgWorker.ReportProgress(percentuale, ex.Message);
                            }
                        }

                        //modifica o cancellazioni appuntamento su mio calendario
                        if (appucale.db_operaqu == 2 || appucale.db_operaqu == 7)
                        {
                            if (!appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                            {
                                try
                                {
                                    // The fetched event is overwritten with confirmed status, the
                                    // next sequence, title, description, location and times, built
                                    // the same way as for an insert. Its ExtendedProperties are
                                    // sent back as fetched.
                                    ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                    getRequest = service.Events.Get(uteRow.idcalendario, appucale.db_caid.Trim());
                                    getRequest.TimeZone = Program.timeZone;
                                    e = getRequest.Execute();
                                    e.Status = "confirmed";
                                    e.Sequence = Convert.ToInt32(appucale.db_caseque) + 1;
                                    e.Summary = appucale.db_apdescr.Trim();
                                    e.Description = appucale.db_note.Trim();
                                    if (appucale.db_apmedic == 0)
                                    {
                                        e.Start = new EventDateTime()
                                        {
                                            Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                        };
                                        e.End = new EventDateTime()
                                        {
                                            Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                        };
                                    }
                                    else
                                    {
                                        e.Location = dataSetConfigQuaderno1.AGENDASTUDI.Where(y => y.db_code == appucale.db_apstudi).FirstOrDefault().db_agstdescr ?? "";

                                        e.Start = new EventDateTime()
                                        {
                                            DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                                Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)),
                                                Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0),
                                            TimeZone = Program.timeZone
                                        };
                                        e.End = new EventDateTime()
                                        {
                                            DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                                Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)),
                                                Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0),
                                            TimeZone = Program.timeZone
                                        };
                                    }

                                    ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                    updateReq = service.Events.Update(e, uteRow.idcalendario, appucale.db_caid.Trim());
                                    e = updateReq.Execute();

                                    apModificatiOn++;
                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Modifica", "Google",
                                            "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "",
                                            appucale.db_casumma != appucale.db_note);

                                        bgWorker.ReportProgress(percentuale++, string.Format("Nota aggiornata online: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        // Because the change flows from quaderno to calendar, each
                                        // changed value is logged as the db_ca value -> the db_ap
                                        // value, the reverse of the calendar-side branches.
                                        dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                            uteRow.calendario, "Modifica", "Google",
                                            appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim() ? appucale.db_cadescr.Trim() + " -> " + appucale.db_apdescr.Trim() : appucale.db_apdescr.Trim(),
                                            appucale.db_apdata != appucale.db_cadata ? appucale.db_cadata.ToString("dd/MM/yyyy") + " -> " + appucale.db_apdata.ToString("dd/MM/yyyy") : appucale.db_apdata.ToString("dd/MM/yyyy"),
                                            appucale.db_aporein != appucale.db_caorein ? appucale.db_caorein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporein.ToString("00.00").Replace(",", ":") : appucale.db_aporein.ToString("00.00").Replace(",", ":"),
                                            appucale.db_aporeou != appucale.db_caoreou ? appucale.db_caoreou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporeou.ToString("00.00").Replace(",", ":") : appucale.db_aporeou.ToString("00.00").Replace(",", ":"),
                                            appucale.db_casumma != appucale.db_note);
                                        bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento aggiornato online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));

                                    }

                                    AggiornoAppucaleModificheOnline(uteRow, appucale, e, "modificato su calendar");
                                }
                                catch (AccessViolationException dbe)
                                {
                                    errMod++;
                                    Program.logger.Error("Errore DB: " + dbe.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, dbe.Message);
                                }
                                catch (Exception ex) /* eccezione di ambito generale */
                                {
                                    // The failure is marked -2 on db_operaqu, and the stored
                                    // db_caseque is raised by one in the same statement, so a
                                    // stored 4 becomes 5.
                                    errMod++;
                                    Program.logger.Error("Errore: " + ex.Message);
                                    Program.logger.Error("Query: " + qry.ToString());
                                    appucale.db_operaqu = -2;
                                    appucale.db_respons = "KO";
                                    using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                                    {


                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_caseque  = " + Convert.ToInt32(appucale.db_caseque + 1) + ",");
                                        qry.Append(" db_operaqu  = -2,");
                                        qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                        qry.Append(" db_respons  = 'KO'");
                                        qry.Append(" WHERE db_xxcode = ? ; ");
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                        odbcCmd.CommandType = System.Data.CommandType.Text;
                                        AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                        odbcConnectionUser.Open();
                                        odbcCmd.ExecuteNonQuery();
                                    }
                                    if (uteRow.medico == 0 && uteRow.studio == 0)
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore aggiornamento note online: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, string.Format("Errore aggiornamento appuntamento online: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                    }

                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                        }

                        // Code 3 does not delete the event. It sets the status to cancelled with
                        // the next sequence and sends the whole event back with Update.
                        if (appucale.db_operaqu == 3 && !appucale.Isdb_apmedicNull()
                            && appucale.db_apmedic == uteRow.medico)
                        {
                            try
                            {
                                ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                getRequest = service.Events.Get(uteRow.idcalendario, appucale.db_caid.Trim());
                                getRequest.TimeZone = Program.timeZone;
                                e = getRequest.Execute();
                                e.Status = "cancelled";
                                e.Sequence = Convert.ToInt32(appucale.db_caseque) + 1;

                                updateReq = service.Events.Update(e, uteRow.idcalendario, appucale.db_caid.Trim());
                                e = updateReq.Execute();

                                apCancellatiOn++;
                                if (appucale.db_apmedic == 0)
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Cancellazione", "Google",
                                        "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "",
                                        appucale.db_casumma != appucale.db_note);

                                    // This message passes db_apdata directly, so it uses default
                                    // DateTime formatting, time included.
                                    bgWorker.ReportProgress(percentuale++, string.Format("Nota cancellata online: {0} ", appucale.db_apdata));
                                }
                                else
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                            uteRow.calendario, "Cancellazione", "Google", appucale.db_apdescr.Trim(),
                                            appucale.db_apdata.ToString("dd/MM/yyyy"), appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"),
                                            appucale.db_casumma != appucale.db_note);

                                    bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento cancellato online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }

                                AggiornoAppucaleModificheOnline(uteRow, appucale, e, "cancellato su calendar");
                            }
                            catch (AccessViolationException dbe)
                            {
                                errCanc++;
                                Program.logger.Error("Errore DB: " + dbe.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                bgWorker.ReportProgress(percentuale, dbe.Message);
                            }
                            catch (Exception ex) /* eccezione di ambito generale */
                            {
                                // As for a failed update, the row is marked -3 and db_caseque is
                                // raised by one in the table.
                                errCanc++;
                                Program.logger.Error("Errore: " + ex.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                appucale.db_operaqu = -3;
                                appucale.db_respons = "KO";
                                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                                {


                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_caseque  = " + Convert.ToInt32(appucale.db_caseque + 1) + ",");
                                    qry.Append(" db_operaqu  = -3,");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    odbcConnectionUser.Open();
                                    odbcCmd.ExecuteNonQuery();
                                }
                                if (appucale.db_apmedic == 0)
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione nota online: {0} ", appucale.db_apdata));
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione appuntamento online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }

                                bgWorker.ReportProgress(percentuale, ex.Message);
                            }
                        }

                        // Code 4 first moves the event from its current calendar db_caidcal to the
                        // user's calendar, keeping the same event id, and then fetches it again
                        // from the destination calendar before editing it.
                        if (appucale.db_operaqu == 4 && !appucale.Isdb_apmedicNull()
                            && appucale.db_apmedic == uteRow.medico)
                        {
                            try
                            {
                                ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                e = service.Events.Move(appucale.db_caidcal.Trim(), appucale.db_caid.Trim(), uteRow.idcalendario).Execute();

                                ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                e = service.Events.Get(uteRow.idcalendario, appucale.db_caid.Trim()).Execute();

                                // Only pixel is changed inside the existing shared properties, so
                                // the moved event must already have ExtendedProperties with a
                                // Shared dictionary, or this access throws and the catch marks the
                                // row -4.
                                e.ExtendedProperties.Shared["pixel"] = appucale.db_apmedic.ToString();

                                // After the move the event is rewritten exactly as in the update
                                // branch: confirmed status, next sequence, title, description,
                                // location and times from the db_ap columns.
                                e.Status = "confirmed";
                                e.Sequence = Convert.ToInt32(appucale.db_caseque) + 1;
                                e.Summary = appucale.db_apdescr.Trim();
                                e.Description = appucale.db_note.Trim();
                                if (appucale.db_apmedic == 0)
                                {
                                    e.Start = new EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                    e.End = new EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                }
                                else
                                {
                                    e.Location = dataSetConfigQuaderno1.AGENDASTUDI.Where(y => y.db_code == appucale.db_apstudi).FirstOrDefault().db_agstdescr ?? "";

                                    e.Start = new EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                            Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)),
                                            Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0),
                                        TimeZone = Program.timeZone
                                    };
                                    e.End = new EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                            Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)),
                                            Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0),
                                        TimeZone = Program.timeZone
                                    };
                                }

                                ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);
                                updateReq = service.Events.Update(e, uteRow.idcalendario, appucale.db_caid.Trim());
                                e = updateReq.Execute();

                                // A move counts as a modification, not as a separate kind.
                                apModificatiOn++;
                                if (uteRow.medico == 0 && uteRow.studio == 0)
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Spostamento", "Google",
                                        "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "",
                                        appucale.db_casumma != appucale.db_note);

                                    bgWorker.ReportProgress(percentuale++, string.Format("Nota spostata online: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                else
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == uteRow.medico).First().db_agmedesc,
                                            uteRow.calendario, "Spostamento", "Google",
                                            appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim() ? appucale.db_cadescr.Trim() + " -> " + appucale.db_apdescr.Trim() : appucale.db_apdescr.Trim(),
                                            appucale.db_apdata != appucale.db_cadata ? appucale.db_cadata.ToString("dd/MM/yyyy") + " -> " + appucale.db_apdata.ToString("dd/MM/yyyy") : appucale.db_apdata.ToString("dd/MM/yyyy"),
                                            appucale.db_aporein != appucale.db_caorein ? appucale.db_caorein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporein.ToString("00.00").Replace(",", ":") : appucale.db_aporein.ToString("00.00").Replace(",", ":"),
                                            appucale.db_aporeou != appucale.db_caoreou ? appucale.db_caoreou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporeou.ToString("00.00").Replace(",", ":") : appucale.db_aporeou.ToString("00.00").Replace(",", ":"),
                                            appucale.db_casumma != appucale.db_note);

                                    bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento spostato online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }

                                AggiornoAppucaleModificheOnline(uteRow, appucale, e, "spostato online");
                            }
                            catch (AccessViolationException dbe)
                            {
                                errMod++;
                                Program.logger.Error("Errore DB: " + dbe.Message);
                                Program.logger.Error("Query: " + qry.ToString());

                                bgWorker.ReportProgress(percentuale, dbe.Message);
                            }
                            catch (Exception ex) /* eccezione di ambito generale */
                            {
                                // A failed move is marked -4 and db_caseque is raised by one.
                                errMod++;
                                Program.logger.Error("Errore: " + ex.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                appucale.db_operaqu = -4;
                                appucale.db_respons = "KO";
                                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                                {

                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_caseque  = " + Convert.ToInt32(appucale.db_caseque + 1) + ",");
                                    qry.Append(" db_operaqu  = -4,");
                                    qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(ex.Message) + "', "); ;
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = ? ; ");
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                    odbcCmd.CommandType = System.Data.CommandType.Text;
                                    AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                    odbcConnectionUser.Open();
                                    odbcCmd.ExecuteNonQuery();
                                }
                                if (uteRow.medico == 0 && uteRow.studio == 0)
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore spostamento note online: {0} ", appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale++, string.Format("Errore spostamento appuntamento online: {0} ({1})", appucale.db_cadescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                                }

                                bgWorker.ReportProgress(percentuale, ex.Message);
                            }
                        }
                    }
                }
                // Negative codes are turned back into positive ones when the row has a non-null KO
                // response and a non-empty db_xxcode, in memory and in the table. The failure
                // handlers above write a negative code and KO just before this point, so a failed
                // row is restored at once: -2 becomes 2, while db_request and db_respons keep the
                // error. Math.Abs leaves a zero code at zero. Rows with a null response or an
                // empty db_xxcode keep their negative codes.
                if (appucale.db_operaqu < 0 || appucale.db_operaca < 0)
                {
                    if (!appucale.Isdb_responsNull())
                    {
                        if (appucale.db_respons == "KO" && !string.IsNullOrEmpty(appucale.db_xxcode))
                        {
                            appucale.db_operaca = Math.Abs(appucale.db_operaca);
                            appucale.db_operaqu = Math.Abs(appucale.db_operaqu);
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true)))
                            {
                                qry = new StringBuilder("UPDATE appucale SET ");
                                // Both codes are written inline as integers. Only the WHERE value
                                // is bound.
                                qry.Append(" db_operaca  = " + appucale.db_operaca + " , ");
                                qry.Append(" db_operaqu  = " + appucale.db_operaqu);
                                qry.Append(" WHERE db_xxcode = ? ; ");
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;
                                AggiungiParametro(odbcCmd, appucale.db_xxcode);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }


                        }
                    }

                }
            }
        }

        private static void AggiungiParametro(OdbcCommand cmd, string valore)
        {
            cmd.Parameters.Add("@p" + (cmd.Parameters.Count + 1), OdbcType.VarChar).Value = valore ?? string.Empty;
        }
    }
}
