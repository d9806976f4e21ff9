/*
 * xUnit tests in the "Programma" collection that start the program through Schermo.Avvia with a
 * given start parameter, handle each window it opens in a callback, then check what the start left
 * behind. They read the local files in the program folder, the server copy GOCASYNC.PIX in the
 * book's CONFIG folder, and the settings read back through Schermo. "M4G3_5YNC" is the manual
 * start, whose main window keeps btnStart disabled, and "A4G3_5YNC" the automatic one; no
 * parameter and an unknown one each show only a message box. The constructor clears the
 * configuration, so each test starts from a program that has never been set up.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>The program's start, its configuration files and its main window.</summary>
    [Collection("Programma")]
    public class AvvioTests
    {
        /// <summary>
        /// Every file name is appended straight to this path (cartella + "GOCASYNC.xml"), so it has
        /// to end with a separator.
        /// </summary>
        private static readonly string cartella = Schermo.CartellaProgramma;

        /// <summary>
        /// xUnit builds a new instance for each test, so this cleanup runs before every test. The
        /// pattern GOCA*.xml* also matches the .bck backups, for example GOCASYNC.xml.mensile.bck,
        /// so those are removed as well.
        /// </summary>
        public AvvioTests()
        {
            foreach (var f in Directory.GetFiles(cartella, "GOCA*.xml*")) File.Delete(f);
            if (File.Exists(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX")) File.Delete(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX");
        }

        [Fact]
        public void SenzaParametro_MostraLaVersioneEEsce()
        {
            string messaggio = null;
            Schermo.Avvia(new string[0], f =>
            {
                Assert.True(Schermo.ÈMessaggio(f), "si apre solo il messaggio");
                messaggio = Schermo.Testo(f);
                Schermo.Rispondi(f, DialogResult.OK);
            });
            // The message carries the assembly version, and the start must stop before it writes
            // the local GOCALOCA.xml.
            Assert.Contains("Versione " + typeof(Program).Assembly.GetName().Version, messaggio);
            Assert.False(File.Exists(cartella + "GOCALOCA.xml"));
        }

        [Fact]
        public void ParametroSconosciuto_AvvisaENonApreLaFinestra()
        {
            string messaggio = null;
            Schermo.Avvia(new[] { "X" }, f =>
            {
                Assert.True(Schermo.ÈMessaggio(f), "si apre solo l'avviso");
                messaggio = Schermo.Testo(f);
                Schermo.Rispondi(f, DialogResult.OK);
            });
            Assert.Contains("il parametro di avvio non è valido", messaggio);
            Assert.False(File.Exists(cartella + "GOCALOCA.xml"));
        }

        [Fact]
        public void Manuale_CreaLeConfigurazioniLeggeIMediciEFaIBackupAlRiavvio()
        {
            int medici = 0, studi = 0;
            var aperte = new System.Collections.Generic.List<string>();
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
            {
                aperte.Add(f.Name);
                if (f is FormSync)
                {
                    Assert.False(Schermo.Campo<Button>(f, "btnStart").Enabled, "il timer è solo per la modalità automatica");
                    Schermo.Clic(f, "btnStampa");
                    Schermo.Clic(f, "btnConfig");
                    f.Close();
                }
                else if (f is Config)
                {
                    var quaderno = Schermo.Campo<DataSetConfigQuaderno>(f, "dataSetConfigQuaderno1");
                    // Counts the book's doctors whose description starts with "Dott" and its
                    // studios starting with "Studio "; the book is expected to hold 3 and 2 of
                    // them.
                    medici = quaderno.AGENDAMEDICI.Count(m => m.db_agmedesc.StartsWith("Dott"));
                    studi = quaderno.AGENDASTUDI.Count(s => s.db_agstdescr.StartsWith("Studio "));
                    Schermo.Clic(f, "btnChiudi");
                }
                else Schermo.Chiudi(f);
            });
            Assert.Equal(new[] { "FormSync", "FormReport", "Config" }, aperte);
            Assert.Equal(3, medici);
            Assert.Equal(2, studi);
            // The first start writes default settings: the server path is the book folder, the
            // interval is 60 seconds, and no server copy exists yet.
            Assert.Equal(Schermo.Quaderno, Schermo.PercorsoServer());
            Assert.Equal(60, Schermo.Configurazione().Impostazioni.First().secondi);
            Assert.False(File.Exists(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX"));

            // A second start, which closes the window at once, is what produces the server copy
            // and the monthly and weekly backups of GOCASYNC.xml.
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f => f.Close());
            Assert.True(File.Exists(Schermo.Quaderno + "CONFIG/GOCASYNC.PIX"), "copia sul server");
            Assert.True(File.Exists(cartella + "GOCASYNC.xml.mensile.bck"));
            Assert.True(File.Exists(cartella + "GOCASYNC.xml.settimanale.bck"));
        }

        [Fact]
        public void ConfigurazioneIlleggibile_AvvisaEChiudeSenzaSincronizzareNéCopiarla()
        {
            var config = Schermo.Impostazioni();
            config.Impostazioni[0].autostart = true;
            var copia = Schermo.Quaderno + "CONFIG/GOCASYNC.PIX";
            config.WriteXml(copia);
            var buona = File.ReadAllText(copia);
            // Cut short, as by a crash while it was written: the settings are there, the accounts break off.
            File.WriteAllText(cartella + "GOCASYNC.xml", buona.Substring(0, buona.IndexOf("</Impostazioni>") + 15) + "\r\n  <Utenti>\r\n    <email>");
            var messaggi = new System.Collections.Generic.List<string>();
            Schermo.Avvia(new[] { "A4G3_5YNC" }, f =>
            {
                if (Schermo.ÈMessaggio(f)) messaggi.Add(Schermo.Testo(f));
                Schermo.Chiudi(f);
            });
            // The read error must be reported, and the missing "non ci sono calendari attivi"
            // message shows that no synchronization was attempted despite autostart.
            Assert.Contains(messaggi, m => m.Contains("Errore lettura file di configurazione"));
            Assert.DoesNotContain(messaggi, m => m.Contains("non ci sono calendari attivi"));
            Assert.Equal(buona, File.ReadAllText(copia));
        }

        [Fact]
        public void Automatico_PartonoConteggioEVistaRidottaComeImpostato()
        {
            var config = Schermo.Impostazioni();
            config.Impostazioni[0].ridotto = true;
            config.WriteXml(cartella + "GOCASYNC.xml");
            int altezzaRidotta = 0, altezzaPannello = 0;
            string secondi = null;
            // The countdown is started, left to run about 2.5 seconds, then stopped. The value
            // read after stopping must still be the same 1.5 seconds later, so the stop really
            // halts it.
            Schermo.Avvia(new[] { "A4G3_5YNC" }, f =>
            {
                altezzaRidotta = f.Height;
                altezzaPannello = Schermo.Campo<Panel>(f, "panelMain").Height;
                Assert.True(Schermo.Campo<Button>(f, "btnEspandi").Visible);
                Schermo.Clic(f, "btnStart");
                Schermo.Attendi(2500);
                Schermo.Clic(f, "btnStop");
                secondi = Schermo.Campo<TextBox>(f, "txtSecondi").Text;
                Schermo.Attendi(1500);
                Assert.Equal(secondi, Schermo.Campo<TextBox>(f, "txtSecondi").Text);
                f.Close();
            });
            // A full window is 450 high and a reduced one is that minus the panel (see the last
            // test). Reduced: height + panel is about 450, which passes. Full: 450 + panel exceeds
            // 450 + panel/2 whenever the panel has any height, so the check fails.
            Assert.True(altezzaRidotta + altezzaPannello <= 450 + altezzaPannello / 2, "vista ridotta all'avvio");
            // After about 2.5 seconds of running, the seconds field must read between 50 and 59.
            Assert.InRange(int.Parse(secondi), 50, 59);
        }

        [Fact]
        public void AvvioAutomaticoMinimizzato_CaricaUnaVoltaEParteNelVassoio()
        {
            var config = Schermo.Impostazioni();
            config.Impostazioni[0].minimizza = config.Impostazioni[0].autostart = true;
            QuadernoTests.Account(config, QuadernoTests.Email, 1, "Agenda_Dott._Mario_Rossi");
            config.WriteXml(cartella + "GOCASYNC.xml");
            string sincronizzati = null;
            var stato = FormWindowState.Normal;
            bool mostrata = false;
            Schermo.Avvia(new[] { "A4G3_5YNC" }, f =>
            {
                var sync = (FormSync)f;
                while (Schermo.Campo<System.ComponentModel.BackgroundWorker>(sync, "bgWorker").IsBusy) Schermo.Attendi(200);
                Schermo.Attendi(1000);
                stato = sync.WindowState;
                sincronizzati = Schermo.Campo<Label>(sync, "txtSincronizzati").Text;
                Schermo.Menu(sync, "toolStripMenuMostra");
                Schermo.Attendi(1000);
                mostrata = sync.Visible && sync.WindowState == FormWindowState.Normal;
                Schermo.Menu(sync, "toolStripMenuChiudi");
            }, 120, nascoste: true);
            Assert.Equal(FormWindowState.Minimized, stato);
            // With one account configured, the label must show "1" once the single load has run.
            Assert.Equal("1", sincronizzati);
            Assert.True(mostrata, "Mostra dal menu del vassoio la riporta");
        }

        [Fact]
        public void RiduciEspandiMinimizzaEMenuDelVassoio()
        {
            bool nascostaMinimizzando = false, mostrata = false;
            int altezza = 0, ridotta = 0, pannello = 0, espansa = 0;
            Schermo.Avvia(new[] { "M4G3_5YNC" }, f =>
            {
                var sync = (FormSync)f;
                altezza = sync.Height;
                pannello = Schermo.Campo<Panel>(sync, "panelMain").Height;
                Schermo.Clic(sync, "btnRiduci");
                ridotta = sync.Height;
                Schermo.Clic(sync, "btnEspandi");
                espansa = sync.Height;
                // Minimizing must hide the window and take it off the taskbar. Mostra in the tray
                // menu must bring back both the window and its taskbar entry in the normal state.
                sync.WindowState = FormWindowState.Minimized;
                Schermo.Attendi(1000);
                nascostaMinimizzando = !sync.Visible && !sync.ShowInTaskbar;
                Schermo.Menu(sync, "toolStripMenuMostra");
                Schermo.Attendi(1000);
                mostrata = sync.Visible && sync.WindowState == FormWindowState.Normal && sync.ShowInTaskbar;
                Schermo.Menu(sync, "toolStripMenuChiudi");
            });
            Assert.Equal(altezza - pannello, ridotta);
            Assert.Equal(450, espansa);
            Assert.True(nascostaMinimizzando, "ridotta a icona la finestra si nasconde");
            Assert.True(mostrata, "Mostra dal menu del vassoio la riporta");
        }
    }
}
