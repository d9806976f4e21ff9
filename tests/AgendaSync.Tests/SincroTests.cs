/*
 * Tests that drive the real sync through QuadernoTests.Sincronizza and then check both sides: the
 * book's USER tables, read over ODBC, and the Google calendars, reached through GUtils.GetService.
 * Predisponi prepares each test. It writes the configuration, deletes the appucale archive, runs a
 * first sync, inserts the requested appointments and syncs again. Each test then changes one side
 * with Sql or ModificaOnline, syncs, and reads the result back with NotaQuaderno, Legame and
 * Evento. Legame's appucale row links a book code to its event id in db_caid. The shared
 * "Programma" collection makes xUnit run these tests one after another, which matters because they
 * share the same book folder and configuration files.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Calendar.v3.Data;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>The two-way sync and the reset, through the buttons, the driver and the Google stand-in.</summary>
    [Collection("Programma")]
    public class SincroTests
    {
        private static readonly string user = Schermo.Quaderno + "USER";
        private const string Email = QuadernoTests.Email;

        /// <summary>Runs SQL on the book's USER tables, values as parameters.</summary>
        internal static void Sql(string sql, params object[] valori)
        {
            SqlSu(user, sql, valori);
        }

        internal static void SqlSu(string archivio, string sql, params object[] valori)
        {
            // ODBC binds parameters by position, so each ? in sql takes the next item of valori in
            // order; a count that does not match makes the command fail.
            using (var conn = new OdbcConnection(GUtils.GetConnectionString(archivio, true)))
            {
                var cmd = new OdbcCommand(sql, conn);
                foreach (var v in valori) cmd.Parameters.Add(new OdbcParameter { Value = v });
                conn.Open();
                // The affected row count is ignored, so an UPDATE or DELETE that matches no row
                // passes silently.
                cmd.ExecuteNonQuery();
            }
        }

        internal static DataTable Tabella(string nome)
        {
            var tabella = new DataTable();
            using (var conn = new OdbcConnection(GUtils.GetConnectionString(user, true)))
                new OdbcDataAdapter("SELECT * FROM " + nome, conn).Fill(tabella);
            return tabella;
        }

        internal static void NuovoAppuntamento(string codice, int medico, string nome, string nota)
        {
            // The appointment is two days ahead, from 10.00 to 10.30, with the same number as
            // studio and doctor. db_datatim is stamped now, and the sync compares this stamp with
            // the time of Google's changes.
            Sql("INSERT INTO APPUNTA (db_apdata, db_aporein, db_aporeou, db_apstudi, db_apmedic, db_appacod, db_apdescr, db_note, db_guardia, db_datatim, db_xxcode) VALUES (?, 10.00, 10.30, ?, ?, '', ?, ?, 'V', ?, ?)",
                DateTime.Today.AddDays(2), medico, medico, nome, nota, DateTime.Now, codice);
        }

        private static string NotaQuaderno(string codice)
        {
            // Codes are compared trimmed because the column may be padded. Single throws when no
            // row, or more than one row, carries the code.
            return (string)Tabella("APPUNTA").Select().Single(r => ((string)r["db_xxcode"]).Trim() == codice)["db_note"];
        }

        internal static DataSetUser.appucaleRow Legame(string codice)
        {
            var appucale = new DataSetUser.appucaleDataTable();
            using (var conn = new OdbcConnection(GUtils.GetConnectionString(user, true)))
                new DataSetUserTableAdapters.appucaleTableAdapter { Connection = conn }.Fill(appucale);
            // SingleOrDefault returns null when the appointment has no link, which is how a test
            // checks that a link was dropped.
            return appucale.SingleOrDefault(r => r.db_xxcode.Trim() == codice);
        }

        /// <summary>The appointment's event on the calendar of the given account (the first by default).</summary>
        private static Event Evento(string codice, int account = 0)
        {
            var ute = Schermo.Configurazione().Utenti[account];
            // The calendar id comes from the configuration the program last wrote, and the event
            // id from the link row's db_caid, trimmed.
            return GUtils.GetService(ute.email).Events.Get(ute.idcalendario, Legame(codice).db_caid.Trim()).Execute();
        }

        private static void ModificaOnline(string codice, string descrizione)
        {
            var account = Schermo.Configurazione().Utenti[0];
            // The next sync asks for changes from one second after the time it last recorded.
            while (DateTime.Now <= account.ultimosync.AddSeconds(1)) System.Threading.Thread.Sleep(100);
            var evento = Evento(codice);
            evento.Description = descrizione;
            // Update sends the whole fetched event back with only Description changed, always
            // through the first account's email service.
            GUtils.GetService(Email).Events.Update(evento, account.idcalendario, evento.Id).Execute();
        }

        /// <summary>
        /// Writes the configuration, drops the archive and runs the first sync (which creates the
        /// archive and recreates the calendars); then the given appointments go online with a second sync.
        /// </summary>
        private static void Predisponi(DataSetConfig config, params string[] appuntamenti)
        {
            Schermo.ScriviConfigurazione(config);
            // With the appucale files gone, the first sync starts with no links at all.
            foreach (var f in Directory.GetFiles(user, "appucale.*")) File.Delete(f);
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
            // The strings come in pairs of code and name: ("A","x","B","y") gives two appointments
            // for doctor 1. An odd count throws on the missing name.
            for (int i = 0; i < appuntamenti.Length; i += 2) NuovoAppuntamento(appuntamenti[i], 1, appuntamenti[i + 1], "nota iniziale");
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
        }

        private static DataSetConfig UnAccount()
        {
            var config = Schermo.Impostazioni();
            // Binds the test email to doctor number 1 with the given calendar name.
            QuadernoTests.Account(config, Email, 1, "Agenda_Dott._Mario_Rossi");
            return config;
        }

        [Fact]
        public void ModificataSuEntrambiILati_VinceLaModificaPiùRecente()
        {
            Predisponi(UnAccount(), "ZQ1T10001", "Conte Elena", "ZQ1T10002", "Marino Luca");
            // The first: the book, then Google later. The second: Google, then the book later.
            Sql("UPDATE APPUNTA SET db_note = ?, db_datatim = ? WHERE db_xxcode = ?", "dal quaderno", DateTime.Now.AddMinutes(-1), "ZQ1T10001");
            ModificaOnline("ZQ1T10001", "da google");
            ModificaOnline("ZQ1T10002", "da google");
            Sql("UPDATE APPUNTA SET db_note = ?, db_datatim = ? WHERE db_xxcode = ?", "dal quaderno", DateTime.Now.AddMinutes(1), "ZQ1T10002");
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
            // For the first appointment the Google edit is newer than the book stamp of a minute
            // ago, so Google's text must reach both sides.
            Assert.Equal(new[] { "da google", "da google" }, new[] { NotaQuaderno("ZQ1T10001"), Evento("ZQ1T10001").Description });
            // For the second appointment the book stamp is a minute in the future, newer than the
            // Google edit, so the book's text must win on both sides.
            Assert.Equal(new[] { "dal quaderno", "dal quaderno" }, new[] { NotaQuaderno("ZQ1T10002"), Evento("ZQ1T10002").Description });
        }

        [Fact]
        public void NotaLungaConApostrofoAlTaglio_ArrivaUnaVoltaEInteraNeiDueSensi()
        {
            // The 200th character is an apostrophe: doubled for FoxPro, the pair sits on the 200-character cut.
            var parole = string.Join(" ", Enumerable.Range(1, 120).Select(i => "nota" + i));
            // 199 characters, the apostrophe and 106 more make 306 characters, so the note runs
            // past the 200-character cut with the apostrophe at position 200.
            var dalQuaderno = parole.Substring(0, 199) + "'" + parole.Substring(0, 106);
            Predisponi(UnAccount());
            NuovoAppuntamento("ZQ1T20001", 1, "Villa Marta", dalQuaderno);
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
            Assert.Equal(dalQuaderno, Evento("ZQ1T20001").Description);
            // Replacing "nota" with "voto" keeps every length, so the apostrophe stays at position
            // 200; appending parole then makes the Google text longer still.
            var daGoogle = dalQuaderno.Replace("nota", "voto") + " " + parole;
            ModificaOnline("ZQ1T20001", daGoogle);
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
            Assert.Equal(daGoogle, NotaQuaderno("ZQ1T20001"));
            // The link row must also hold the full text, otherwise the next sync would see a
            // difference and send the note again.
            Assert.Equal(daGoogle, Legame("ZQ1T20001").db_note);
            var dopo = QuadernoTests.Sincronizza();
            Assert.DoesNotContain("Errore", dopo);
            // A third sync that names the patient would mean the note moved once more, in either
            // direction.
            Assert.DoesNotContain("Villa Marta", dopo);
            Assert.Equal(daGoogle, Evento("ZQ1T20001").Description);
        }

        [Fact]
        public void SpostatoAUnMedicoSenzaAccount_AnnullaLEventoSullAltraEmail()
        {
            var config = UnAccount();
            // A second account on another email serves doctor 2.
            QuadernoTests.Account(config, "studio.secondo@gmail.com", 2, "Agenda_Dott.ssa_Laura_Bianchi");
            Predisponi(config, "ZQ1T30001", "Lombardi Ugo");
            var evento = Evento("ZQ1T30001");
            // Doctor 3 has no account; the fresh stamp makes the sync pick up the move.
            Sql("UPDATE APPUNTA SET db_apmedic = 3, db_datatim = ? WHERE db_xxcode = ?", DateTime.Now, "ZQ1T30001");
            var log = QuadernoTests.Sincronizza();
            Assert.Contains("Appuntamento cancellato online: Lombardi Ugo", log);
            // The event stays readable by its id, now with status "cancelled".
            Assert.Equal("cancelled", GUtils.GetService(Email).Events.Get(Schermo.Configurazione().Utenti[0].idcalendario, evento.Id).Execute().Status);
            Assert.Null(Legame("ZQ1T30001"));
        }

        [Fact]
        public void ChiamataGoogleFallita_LaRigaSiRiprovaELeAltreProseguono()
        {
            Predisponi(UnAccount(), "ZQ1T40001", "Fontana Rita", "ZQ1T40002", "Galli Bruno");
            // The first event is gone online; the second has a change waiting to go to Google.
            Sql("UPDATE appucale SET db_caid = ?, db_operaqu = 2 WHERE db_xxcode = ?", "evento-rimosso", "ZQ1T40001");
            Sql("UPDATE appucale SET db_apdescr = ?, db_operaqu = 2 WHERE db_xxcode = ?", "Galli Bruno Maria", "ZQ1T40002");
            var log = QuadernoTests.Sincronizza();
            Assert.Contains("Errore aggiornamento appuntamento online: Fontana Rita", log);
            // The failure stays on its own row: no calendar-wide error, and the second row still
            // reaches Google.
            Assert.DoesNotContain("Errore calendario", log);
            Assert.Equal("Galli Bruno Maria", Evento("ZQ1T40002").Summary);
            var fallito = Legame("ZQ1T40001");
            Assert.Equal("KO", fallito.db_respons.Trim());
            // The failed row is marked KO and keeps db_operaqu at 2, so the next sync tries it
            // again.
            Assert.Equal(2, fallito.db_operaqu);
        }

        [Fact]
        public void AccountSenzaAccesso_LaSincronizzazioneNonSiDiceRiuscita()
        {
            var config = UnAccount();
            // The only account moves to another email without Predisponi, so no first sync
            // prepares it.
            config.Utenti[0].email = "mai.entrato@gmail.com";
            Schermo.ScriviConfigurazione(config);
            // The archive is created here only when it is missing, because Predisponi is not
            // called.
            if (!File.Exists(user + "/appucale.dbf")) GUtils.CreaArchivio(user, "appucale");
            Assert.Contains("Accesso al calendario fallito", QuadernoTests.Sincronizza());
            Assert.Contains(QuadernoTests.Messaggi, m => m.Contains("Sono stati rilevati degli errori durante la sincronizzazione"));
            // The final messages must report errors and must not claim success.
            Assert.DoesNotContain(QuadernoTests.Messaggi, m => m.Contains("completata correttamente"));
        }

        [Fact]
        public void UndiciNuoviAppuntamenti_DopoDieciChiamateLaQuotaDiGoogleFaAttendere()
        {
            Predisponi(UnAccount());
            // The eleven codes run from ZQ1T80000 to ZQ1T80010.
            var codici = Enumerable.Range(0, 11).Select(i => "ZQ1T8" + i.ToString("0000")).ToList();
            foreach (var c in codici) NuovoAppuntamento(c, 1, "Quota " + c, "");
            try { Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza()); }
            finally { foreach (var c in codici) Sql("DELETE FROM APPUNTA WHERE db_xxcode = ?", c); }
            var creati = GUtils.GetService(Email).Events.List(Schermo.Configurazione().Utenti[0].idcalendario).Execute().Items
                .Where(e => e.Summary.StartsWith("Quota")).Select(e => e.Created.Value).OrderBy(t => t).ToList();
            Assert.Equal(11, creati.Count);
            // Each consecutive pair of creation times gives a gap; at least one gap must reach 1.4
            // seconds, the wait imposed after ten calls.
            Assert.Contains(creati.Skip(1).Zip(creati, (dopo, prima) => (dopo - prima).TotalSeconds), pausa => pausa >= 1.4);
        }

        /// <summary>Presses the main window's stop button, once, when the worker logs that it starts on an account's calendar.</summary>
        private sealed class StopAlPrimoCalendario : log4net.Appender.AppenderSkeleton
        {
            /// <summary>
            /// Set on the first matching message so that stop is pressed only once per sync.
            /// </summary>
            private bool premuto;

            protected override void Append(log4net.Core.LoggingEvent e)
            {
                if (premuto || !e.RenderedMessage.StartsWith("Datetime ultimoUpload")) return;
                premuto = true;
                var f = Application.OpenForms.OfType<FormSync>().First();
                // Append runs on the thread that logs, so Invoke moves the click onto the main
                // window's thread; First throws if no FormSync is open.
                f.Invoke((Action)(() => Schermo.Clic(f, "btnStopSync")));
            }
        }

        [Fact]
        public void FermataPrimaDelSecondoCalendario_LaModificaPassataVieneInviataAlGiroDopo()
        {
            var config = UnAccount();
            QuadernoTests.Account(config, "studio.secondo@gmail.com", 2, "Agenda_Dott.ssa_Laura_Bianchi");
            Predisponi(config);
            NuovoAppuntamento("ZQ1T60001", 1, "Ferri Olga", "nota iniziale");
            NuovoAppuntamento("ZQ1T60002", 2, "Costa Pietro", "nota iniziale");
            Assert.DoesNotContain("Errore", QuadernoTests.Sincronizza());
            // Both are moved to yesterday with a new note, stamped as the book does, after the last sync's second.
            while (DateTime.Now <= Schermo.Configurazione().Impostazioni[0].ultimosync.AddSeconds(1)) System.Threading.Thread.Sleep(100);
            Sql("UPDATE APPUNTA SET db_apdata = ?, db_note = ?, db_datatim = ? WHERE db_xxcode = ? OR db_xxcode = ?", DateTime.Today.AddDays(-1), "nota nuova", DateTime.Now, "ZQ1T60001", "ZQ1T60002");
            // Stop is pressed while the first doctor's calendar runs; the second is not reached.
            var stop = new StopAlPrimoCalendario();
            // The appender is added to the root logger and removed in finally, so later tests are
            // never stopped.
            log4net.Config.BasicConfigurator.Configure(stop);
            string log;
            try { log = QuadernoTests.Sincronizza(); }
            finally { ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.RemoveAppender(stop); }
            Assert.Contains("Interruzione forzata", log);
            Assert.Contains("Appuntamento aggiornato online: Ferri Olga", log);
            Assert.DoesNotContain("Costa Pietro", log);
            // The next sync must send the change for the doctor whose calendar the stop skipped.
            Assert.Contains("Appuntamento aggiornato online: Costa Pietro", QuadernoTests.Sincronizza());
            // Index 1 reads the second account's calendar, where doctor 2's event lives.
            var evento = Evento("ZQ1T60002", 1);
            Assert.Equal(new object[] { DateTime.Today.AddDays(-1), "nota nuova" }, new object[] { evento.Start.DateTime.Value.Date, evento.Description });
            var dopo = QuadernoTests.Sincronizza();
            Assert.DoesNotContain("Ferri Olga", dopo);
            Assert.DoesNotContain("Costa Pietro", dopo);
            // Exactly one event for this patient: the change after the stop must not duplicate it.
            Assert.Single(GUtils.GetService(Email).Events.List(Schermo.Configurazione().Utenti[0].idcalendario).Execute().Items, e => e.Summary.Trim() == "Ferri Olga");
        }

        [Fact]
        public void Reset_AcquisisceINuoviOnlineERicreaIlCalendario()
        {
            Predisponi(UnAccount(), "ZQ1T50001", "Bruno Carla");
            var vecchio = Schermo.Configurazione().Utenti[0].idcalendario;
            var google = GUtils.GetService(Email);
            // The old calendar gets a reader rule and custom colours, which the reset must carry
            // over to the new calendar.
            google.Acl.Insert(new AclRule { Role = "reader" }, vecchio).Execute();
            var voce = google.CalendarList.Get(vecchio).Execute();
            voce.ColorId = "7";
            voce.BackgroundColor = "#FF8000";
            voce.ForegroundColor = "#ffffff";
            var colore = google.CalendarList.Update(voce, vecchio);
            // ColorRgbFormat lets Google accept the explicit background and foreground colours
            // instead of only ColorId.
            colore.ColorRgbFormat = true;
            colore.Execute();
            var inizio = DateTime.Today.AddDays(5).AddHours(12);
            var lunga = string.Join(" ", Enumerable.Range(1, 60).Select(i => "invito" + i));
            // This event exists only online and has a 60-word description.
            var invito = google.Events.Insert(new Event { Summary = "Solo Online", Description = lunga, Start = new EventDateTime { DateTime = inizio }, End = new EventDateTime { DateTime = inizio.AddMinutes(30) } }, vecchio).Execute();
            // An invitation: its organizer is someone else, not the calendar (set in the stand-in's store).
            var archivio = Path.Combine(Environment.GetEnvironmentVariable("AGENDASYNC_GOOGLE_STORE"), Email + ".json");
            // DateParseHandling.None keeps dates as the strings stored, so rewriting the file does
            // not reformat them.
            var dati = Newtonsoft.Json.Linq.JObject.Load(new Newtonsoft.Json.JsonTextReader(new StringReader(File.ReadAllText(archivio))) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });
            dati["Events"][vecchio].First(e => (string)e["Id"] == invito.Id)["Organizer"]["Email"] = "collega@example.it";
            File.WriteAllText(archivio, dati.ToString());
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
            {
                // Every message box during the reset is answered Yes; the other window seen here
                // is the main one.
                if (Schermo.ÈMessaggio(f)) { Schermo.Rispondi(f, DialogResult.Yes); return; }
                Schermo.Clic(f, "btnReset");
                while (Schermo.Campo<System.ComponentModel.BackgroundWorker>(f, "bgWorker").IsBusy || !Schermo.Campo<Button>(f, "btnSync").Enabled) Schermo.Attendi(200);
                f.Close();
            }, 120);
            var nuovo = Schermo.Configurazione().Utenti[0].idcalendario;
            Assert.NotEqual(vecchio, nuovo);
            var nuovaVoce = google.CalendarList.Get(nuovo).Execute();
            Assert.Equal(new[] { "7", "#FF8000", "#ffffff" }, new[] { nuovaVoce.ColorId, nuovaVoce.BackgroundColor, nuovaVoce.ForegroundColor });
            Assert.Contains(google.Acl.List(nuovo).Execute().Items, r => r.Role == "reader");
            Assert.Contains(Tabella("APPUNTA").Select(), r => ((string)r["db_apdescr"]).Trim() == "Solo Online" && (string)r["db_note"] == lunga);
            // After the reset, the online-only event must be in APPUNTA with its whole note, and
            // no appucale row may remain for doctor 1.
            Assert.DoesNotContain(Tabella("appucale").Select(), r => Convert.ToInt32(r["db_apmedic"]) == 1);
        }

        [Fact]
        public void Stampa_ElencaLeRigheDellUltimaSincronizzazione()
        {
            Predisponi(UnAccount());
            NuovoAppuntamento("ZQ1T70001", 1, "Moretti Ada", "");
            var righe = new System.Collections.Generic.List<string>();
            QuadernoTests.Sincronizza(poi: f =>
            {
                // The main window presses print; the window that opens next is read and closed.
                if (f is FormSync) Schermo.Clic(f, "btnStampa");
                else
                {
                    foreach (DataGridViewRow r in Schermo.Campo<DataGridView>(f, "logSincroDataGridView").Rows)
                        righe.Add(string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
                    Schermo.Chiudi(f);
                }
            });
            Assert.Contains(righe, r => r.Contains("Moretti Ada") && r.Contains("Dott. Mario Rossi"));
        }
    }
}
