/*
 * Exercises the book's archives through the program's table adapters and runs a full manual
 * calendar sync against a live Google calendar. It also provides helpers used by the other test
 * classes. Account and ConfigConUnAccount create an online calendar and add an account for it to
 * the configuration. Sincronizza starts the program, presses a button and waits for its worker,
 * then returns the log while collecting every message box text in Messaggi. The shared Messaggi
 * list, configuration and book files rely on xUnit running the Programma collection one test at a
 * time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>The book's tables through the Visual FoxPro driver stand-in, as the program reads and writes them.</summary>
    [Collection("Programma")]
    public class QuadernoTests
    {
        private static readonly string cartella = Schermo.CartellaProgramma;
        internal const string Email = "studio.esempio@gmail.com";

        /// <summary>
        /// Shared configuration with one active account (doctor 1, studio 1) on a new calendar of
        /// the signed-in sample account; returns the calendar's id.
        /// </summary>
        internal static string ConfigConUnAccount()
        {
            var config = Schermo.Impostazioni();
            var id = Account(config, Email, 1, "Agenda_Dott._Mario_Rossi");
            // Account only adds the row, so the configuration must be written here for the program
            // to see the account.
            Schermo.ScriviConfigurazione(config);
            return id;
        }

        /// <summary>Adds an active account for the doctor (studio = doctor) on a new calendar of the e-mail; returns the calendar's id.</summary>
        internal static string Account(DataSetConfig config, string email, int medico, string calendario)
        {
            // The credentials path is set before GetService. The calendar is created online first
            // so that its id can go into the row; writing the configuration is left to the caller.
            Program.pathCredenziali = cartella;
            var nuovo = GUtils.GetService(email).Calendars.Insert(new Google.Apis.Calendar.v3.Data.Calendar { Summary = calendario }).Execute();
            var ute = config.Utenti.NewUtentiRow();
            ute.email = email;
            ute.calendario = calendario;
            ute.idcalendario = nuovo.Id;
            ute.medico = ute.studio = medico;
            ute.attivo = true;
            config.Utenti.AddUtentiRow(ute);
            return nuovo.Id;
        }

        /// <summary>The texts of the message boxes of the last Sincronizza.</summary>
        internal static readonly System.Collections.Generic.List<string> Messaggi = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Starts the program in manual mode, presses Sincronizza (or Contatti, with its worker)
        /// and returns the log once the work has ended; then, if given, hands the window on.
        /// </summary>
        internal static string Sincronizza(string pulsante = "btnSync", string lavoro = "bgWorker", Action<Form> poi = null)
        {
            string log = null;
            // Cleared at the start of every run, so it holds only this run's boxes.
            Messaggi.Clear();
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
            {
                // Every message box is recorded and answered No, so the run never waits on a
                // question.
                if (Schermo.ÈMessaggio(f)) { Messaggi.Add(Schermo.Testo(f)); Schermo.Rispondi(f, DialogResult.No); return; }
                // Windows other than the sync form are only handed to poi.
                if (!(f is FormSync)) { if (poi != null) poi(f); return; }
                Schermo.Clic(f, pulsante);
                var worker = Schermo.Campo<System.ComponentModel.BackgroundWorker>(f, lavoro);
                while (worker.IsBusy || !Schermo.Campo<Button>(f, pulsante).Enabled) Schermo.Attendi(200);
                if (poi != null) poi(f);
                // The log is read after poi has acted on the form. It stays null if no sync form
                // ever appears.
                log = Schermo.Campo<TextBox>(f, "txtArea").Text;
                f.Close();
            }, 120);
            return log;
        }

        [Fact]
        public void ArchivioCodiceUnivocoETableAdapter()
        {
            var user = Schermo.Quaderno + "USER";
            // Creates the appucale archive first; its table must then exist and be empty.
            GUtils.CreaArchivio(user, "appucale");
            var codice = GUtils.GetXXCode(Schermo.Quaderno);
            // A code has nine characters, like ZQ1A00001, and starts with the years since 2000
            // written by GUtils.IntToString over the given digit set.
            Assert.Equal(9, codice.Length);
            Assert.StartsWith(GUtils.IntToString(DateTime.Now.Year - 2000, "ZYXWVUTSRQPONMLKJIHGFEDCBA9876543210".ToCharArray()), codice);

            using (var conn = new System.Data.Odbc.OdbcConnection(GUtils.GetConnectionString(user, true)))
            {
                var appucale = new DataSetUser.appucaleDataTable();
                new DataSetUserTableAdapters.appucaleTableAdapter { Connection = conn }.Fill(appucale);
                Assert.Empty(appucale);
                var app = new DataSetUserTableAdapters.appuntaTableAdapter { Connection = conn }.GetDataByXXCode("ZQ1A00001").Single();
                Assert.Equal("Esposito Anna", app.db_apdescr.Trim());
                // Text fields come back padded to full width: the description fills 40 characters,
                // and codes read like P0001 followed by three spaces.
                Assert.Equal(40, app.db_apdescr.Length);
                Assert.Equal(DateTime.Today.AddDays(1), app.db_apdata);
                // Times are decimals with the minutes after the point, so 9.30m is 9:30. The 16.30
                // inserted by the sync test becomes a 16:30 event start.
                Assert.Equal(9.30m, app.db_aporein);
                Assert.Equal("Controllo", app.db_note);
                Assert.Null(app.controllo);
                var rubrica = new DataSetUser.rubricaDataTable();
                new DataSetUserTableAdapters.rubricaTableAdapter { Connection = conn }.Fill(rubrica);
                Assert.Equal(2, rubrica.Count);
            }
            using (var conn = new System.Data.Odbc.OdbcConnection(GUtils.GetConnectionString(Schermo.Quaderno + "DATI", true)))
            {
                var pazienti = new DataSetDati.pazientiDataTable();
                new DataSetDatiTableAdapters.pazientiTableAdapter { Connection = conn }.Fill(pazienti);
                Assert.Equal(3, pazienti.Count);
                Assert.Equal("P0001   ", pazienti[0].db_code);
                // An empty birth date reads back as DateTime.MinValue.
                Assert.Equal(DateTime.MinValue, pazienti.Single(p => p.db_code.Trim() == "P0003").db_padanas);
                // TrovaTelefono labels each number and follows each with a dash, the last one
                // included.
                Assert.Equal("Telefono: 081 1234567 -  Cellulare: 333 1112223 -", GUtils.TrovaTelefono(pazienti[0]));
                var fornitori = new DataSetDati.fornitorDataTable();
                new DataSetDatiTableAdapters.fornitorTableAdapter { Connection = conn }.Fill(fornitori);
                Assert.Equal(2, fornitori.Count);
            }
        }

        [Fact]
        public void SincronizzazioneManuale_LibroVersoGoogleConNotaLungaEGoogleVersoLibro()
        {
            var idCalendario = ConfigConUnAccount();
            // Deleting every appucale file makes the first sync start with no link archive.
            foreach (var f in Directory.GetFiles(Schermo.Quaderno + "USER", "appucale.*")) File.Delete(f);
            // The first sync finds no appucale archive: it creates it and resets the calendar.
            var log = Sincronizza();
            Assert.Contains("Fine lettura dati da quaderno", log);
            Assert.DoesNotContain("Errore", log);
            // Read back from the configuration because the reset may have stored a different
            // calendar id.
            idCalendario = Schermo.Configurazione().Utenti.First().idcalendario;

            // The book gets an appointment whose note is long enough to be split into several
            // statements (GUtils.SanificaPerDbf cuts at 200 characters).
            var nota = string.Join(" ", Enumerable.Range(1, 60).Select(i => "parola" + i)) + "\r\nseconda riga con l'apostrofo";
            using (var conn = new System.Data.Odbc.OdbcConnection(GUtils.GetConnectionString(Schermo.Quaderno + "USER", true)))
            {
                var cmd = new System.Data.Odbc.OdbcCommand("INSERT INTO APPUNTA (db_apdata, db_aporein, db_aporeou, db_apstudi, db_apmedic, db_appacod, db_apdescr, db_note, db_guardia, db_datatim, db_xxcode) VALUES (?, 16.30, 17.00, 1, 1, 'P0002', 'Russo Marco', ?, 'V', ?, 'ZQ1A00009')", conn);
                // ODBC parameters are positional: these Add calls must follow the order of the
                // three ? marks, and their names play no part.
                cmd.Parameters.Add("d", System.Data.Odbc.OdbcType.Date).Value = DateTime.Today.AddDays(4);
                cmd.Parameters.Add("n", System.Data.Odbc.OdbcType.VarChar).Value = nota;
                cmd.Parameters.Add("t", System.Data.Odbc.OdbcType.DateTime).Value = DateTime.Now;
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            log = Sincronizza();
            Assert.DoesNotContain("Errore", log);
            // Both appointments go online, the one already in the book and the new one.
            Assert.Contains("Appuntamento inserito online: Esposito Anna", log);
            Assert.Contains("Appuntamento inserito online: Russo Marco", log);

            var appucale = new DataSetUser.appucaleDataTable();
            using (var conn = new System.Data.Odbc.OdbcConnection(GUtils.GetConnectionString(Schermo.Quaderno + "USER", true)))
                new DataSetUserTableAdapters.appucaleTableAdapter { Connection = conn }.Fill(appucale);
            // appucale links the book code to the event id, and the note it stores must equal the
            // original note in full.
            var legame = appucale.Single(r => r.db_xxcode == "ZQ1A00009");
            Assert.Equal(nota, legame.db_note);
            // db_caid is padded, so it is trimmed before being used as the event id.
            var evento = GUtils.GetService(Email).Events.Get(idCalendario, legame.db_caid.Trim()).Execute();
            Assert.Equal("Russo Marco", evento.Summary.Trim());
            Assert.Contains("seconda riga con l'apostrofo", evento.Description);
            Assert.Equal(new DateTime(DateTime.Today.AddDays(4).Year, DateTime.Today.AddDays(4).Month, DateTime.Today.AddDays(4).Day, 16, 30, 0), evento.Start.DateTime);

            // An event created online arrives in the book, for the account's doctor.
            System.Threading.Thread.Sleep(1100);
            // Six days ahead at 11:00, lasting 30 minutes.
            var inizio = DateTime.Today.AddDays(6).AddHours(11);
            GUtils.GetService(Email).Events.Insert(new Google.Apis.Calendar.v3.Data.Event { Summary = "Gallo Sara", Start = new Google.Apis.Calendar.v3.Data.EventDateTime { DateTime = inizio }, End = new Google.Apis.Calendar.v3.Data.EventDateTime { DateTime = inizio.AddMinutes(30) } }, idCalendario).Execute();
            Assert.DoesNotContain("Errore", Sincronizza());
            var arrivato = SincroTests.Tabella("APPUNTA").Select().Single(r => ((string)r["db_apdescr"]).Trim() == "Gallo Sara");
            // Assert.Equal compares boxed values here, so start time and doctor must come back as
            // decimals: 11:00 becomes 11m, and the doctor is the account's, 1m.
            Assert.Equal(new object[] { inizio.Date, 11m, 1m }, new[] { arrivato["db_apdata"], arrivato["db_aporein"], arrivato["db_apmedic"] });
        }
    }
}
