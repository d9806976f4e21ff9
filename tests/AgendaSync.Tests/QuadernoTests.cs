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
            Program.pathCredenziali = cartella;
            var calendario = GUtils.GetService(Email).Calendars.Insert(new Google.Apis.Calendar.v3.Data.Calendar { Summary = "Agenda_Dott._Mario_Rossi" }).Execute();
            foreach (var f in Directory.GetFiles(cartella, "GOCA*.xml*")) File.Delete(f);
            var config = new DataSetConfig();
            var imp = config.Impostazioni.NewImpostazioniRow();
            imp.percorso = imp.percorsolocale = Schermo.Quaderno;
            imp.primoavvio = imp.autostart = imp.minimizza = false;
            imp.secondi = 60;
            imp.ciclicalendar = 4;
            imp.storico = false;
            config.Impostazioni.AddImpostazioniRow(imp);
            var ute = config.Utenti.NewUtentiRow();
            ute.email = Email;
            ute.calendario = "Agenda_Dott._Mario_Rossi";
            ute.idcalendario = calendario.Id;
            ute.medico = 1;
            ute.studio = 1;
            ute.attivo = true;
            config.Utenti.AddUtentiRow(ute);
            config.WriteXml(cartella + "GOCASYNC.xml");
            return calendario.Id;
        }

        /// <summary>Starts the program in manual mode, presses Sincronizza and returns the log once the sync has ended.</summary>
        internal static string Sincronizza()
        {
            string log = null;
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
            {
                if (Schermo.ÈMessaggio(f)) { Schermo.Rispondi(f, DialogResult.No); return; }
                if (!(f is FormSync)) return;
                Schermo.Clic(f, "btnSync");
                var worker = Schermo.Campo<System.ComponentModel.BackgroundWorker>(f, "bgWorker");
                while (worker.IsBusy || !Schermo.Campo<Button>(f, "btnSync").Enabled) Schermo.Attendi(200);
                log = Schermo.Campo<TextBox>(f, "txtArea").Text;
                f.Close();
            }, 120);
            return log;
        }

        [Fact]
        public void SincronizzazioneManuale_LeggeIlQuadernoSenzaErrori()
        {
            ConfigConUnAccount();
            var log = Sincronizza();
            Console.WriteLine(log);
            Assert.Contains("Fine lettura dati da quaderno", log);
        }
    }
}
