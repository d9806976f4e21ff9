/*
 * Cancels Google Calendar events for appointments whose doctor was changed to one with no active
 * sync user, then removes their local link rows. ControlloMediciFuoriSincro walks the appunta rows
 * not yet checked and pairs each with its appucale row by db_xxcode. For each qualifying pair it
 * fetches the event from the old calendar, marks it cancelled with a higher sequence number and
 * writes it back. On success it logs the cancellation and deletes the appucale row over ODBC; on
 * failure it stores KO and the error text on that row instead. Progress goes out through bgWorker,
 * while counters, requests and the query builder are fields shared with the rest of the form.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using log4net.Appender;
using log4net.Layout;
using log4net.Core;
using log4net;
using System.Globalization;
using log4net.Repository.Hierarchy;
using Google.Apis.Util;
using System.Data.Odbc;
using System.Data;
using Google.Apis.Util.Store;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Requests;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
		private void ControlloMediciFuoriSincro()
        {
            // Any exception outside the per-row try, for example in the row filters, stops the
            // whole loop and ends here.
            try
            {
                Google.Apis.Calendar.v3.Data.Event eventCalendar;
                DateTime inizioBlocco = DateTime.Now;
                // richiesteAlSecondo and inizioBlocco start here and are kept up to date by
                // ControlloQuota, which is called before every API call.
                int richiesteAlSecondo = 0;
                DataSetUser.appucaleRow appucale = null;

                #region Controllo appuntamenti medici non sincronizzati
                bgWorker.ReportProgress(percentuale++, "Controllo appuntamenti medici non sincronizzati - " + DateTime.Now.ToString(dtFormat));
                // Only rows whose controllo is blank after trimming are examined.
                foreach (var appu in dataSetUser1.appunta.Where(x => String.IsNullOrEmpty(x.controllo.Trim())))
                {
                    appucale = dataSetUser1.appucale.Where(x => x.db_xxcode == appu.db_xxcode).FirstOrDefault();
                    // Qualifies only if the link row exists, the doctor differs, both Google ids
                    // are set and the new doctor has no active user. Example: an appointment moved
                    // from doctor 5 to doctor 7, where 7 has no active user, has its event on
                    // doctor 5's calendar cancelled.
                    if (  appucale != null &&
                            appu.db_apmedic != appucale.db_apmedic &&
                            !String.IsNullOrEmpty(appucale.db_caidcal) &&
                            !String.IsNullOrEmpty(appucale.db_caid) &&
                            dataSetConfig1.Utenti.Where(x => x.attivo && x.medico == appu.db_apmedic).Count() <= 0
                        )
                    {
                        try
                        {
                            // Called once per row, before the Get request; it may wait and resets
                            // the counters it is given by reference.
                            ControlloQuota(ref richiesteAlSecondo, ref inizioBlocco);

                            // The event lives in the calendar of the old doctor's account, which
                            // may be on another e-mail than the last calendar synced.
                            var serviceCal = GUtils.GetService(dataSetConfig1.Utenti.First(x => x.idcalendario == appucale.db_caidcal.Trim()).email);
                            // Ids are trimmed because the stored values may carry padding.
                            getRequest = serviceCal.Events.Get(appucale.db_caidcal.Trim(), appucale.db_caid.Trim());

                            // Asks Google to return the event's times in the program's configured
                            // time zone.
                            getRequest.TimeZone = Program.timeZone;

                            eventCalendar = getRequest.Execute();

                            // An event already cancelled online is skipped, and its appucale row
                            // is neither deleted nor marked.
                            if (eventCalendar.Status == "cancelled")
                                continue;
                            // The shared property "pixel" is set to "RES" on the event before it
                            // is cancelled.
                            eventCalendar.ExtendedProperties.Shared["pixel"] = "RES";

                            eventCalendar.Status = "cancelled";
                            // The sequence comes from the locally stored value, not the fetched
                            // event: a stored db_caseque of 3 sends 4.
                            eventCalendar.Sequence = (int)appucale.db_caseque + 1;

                            updateReq = serviceCal.Events.Update(eventCalendar, appucale.db_caidcal.Trim(), appucale.db_caid.Trim());

                            eventCalendar = updateReq.Execute();
                            // Counts successful online cancellations for the form's totals.
                            apCancellatiOn++;

                            // A doctor code of 0 marks a daily note rather than an appointment, so
                            // the message shows only the date.
                            if (appucale.db_apmedic == 0)
                            {
                                bgWorker.ReportProgress(percentuale++, string.Format("Nota cancellata online: {0} ", appucale.db_apdata));
                            }
                            else
                            {
                                bgWorker.ReportProgress(percentuale++, string.Format("Appuntamento cancellato online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                            }

                            // The calendar is left empty in the log if no user has this doctor
                            // any more; the event is already cancelled online.
                            if (appucale.db_apmedic == 0)
                                dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", dataSetConfig1.Utenti.Where(x => x.medico == appucale.db_apmedic).FirstOrDefault()?.calendario, "Cancellazione", "Google", "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", appucale.db_casumma != appucale.db_note);
                            else
                                dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == appucale.db_apmedic).First().db_agmedesc, dataSetConfig1.Utenti.Where(x => x.medico == appucale.db_apmedic).FirstOrDefault()?.calendario
                                    , "Cancellazione", "Google", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")
                                    , appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"), appucale.db_casumma != appucale.db_note);

                            #region Elimino appucale
                            // Each row opens and disposes its own connection; the delete runs only
                            // after the update succeeded online.
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                            {
                                qry = new StringBuilder("DELETE FROM appucale ");
                                // OdbcCommand binds ? placeholders by position, so the single
                                // parameter added below fills it regardless of its name.
                                qry.Append(" WHERE db_xxcode = ? ; ");
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;
                                odbcCmd.Parameters.AddWithValue("db_xxcode", appucale.db_xxcode);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                            #endregion
                        }
                        catch (AccessViolationException exc)
                        {
                            // Counted as a cancellation error, but unlike the general case the
                            // appucale row is left unchanged.
                            errCanc++;
                            Program.logger.Error("Errore DB: " + exc.Message);
                            // qry may still hold the previous row's query.
                            Program.logger.Error("Query: " + qry.ToString());

                            // Reports the message without advancing percentuale.
                            bgWorker.ReportProgress(percentuale, exc.Message);
                        }
                        catch (Exception exc)
                        {
                            errCanc++;
                            Program.logger.Error("Errore: " + exc.Message);
                            Program.logger.Error("Query: " + qry.ToString());

                            // ERRORE
                            appucale.db_operaqu = 0;
                            appucale.db_respons = "KO";

                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                            {
                                qry = new StringBuilder("UPDATE appucale SET ");
                                // The sequence is still raised by one. The update may already have
                                // succeeded online before a later step failed.
                                qry.Append(" db_caseque  = " + Convert.ToInt32(appucale.db_caseque + 1) + ",");
                                qry.Append(" db_operaqu  = 0,");
                                qry.Append(" db_operaca  = 0 ,");
                                // The error text is passed through SanificaPerDbf before it is
                                // placed inside the quoted literal.
                                qry.Append(" db_request  = '" + GUtils.SanificaPerDbf(exc.Message) + "', ");
                                qry.Append(" db_respons  = 'KO'");
                                // The key is bound as a positional parameter, while the other
                                // values are written into the SQL text.
                                qry.Append(" WHERE db_xxcode = ? ; ");
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;
                                odbcCmd.Parameters.AddWithValue("db_xxcode", appucale.db_xxcode);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }

                            // The same note-versus-appointment split as on success decides the
                            // error message.
                            if (appucale.db_apmedic == 0)
                            {
                                bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione nota online: {0} ", appucale.db_apdata));
                            }
                            else
                            {
                                bgWorker.ReportProgress(percentuale++, string.Format("Errore cancellazione appuntamento online: {0} ({1})", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy")));
                            }
                            // Sends the raw exception message as a second progress line at the
                            // same percentage.
                            bgWorker.ReportProgress(percentuale, exc.Message);

                        }
                    }
                }
                #endregion


            }
            catch (Exception e)
            {
                // Only the message is logged; rows handled before the failure keep their changes.
                Program.logger.Error("Errore ControlloMediciFuoriSincro: " + e.Message);
                bgWorker.ReportProgress(percentuale++, string.Format("Errore Controllo Medici Fuori Sincronizzazione: {0} - ",e.Message)+ DateTime.Now.ToString(dtFormat));
            }
        }
	}
}
