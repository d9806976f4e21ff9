using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AgendaSync.Tests
{
    /// <summary>
    /// Runs the program's own entry point on a UI thread, the way the appointment book starts it,
    /// and hands every window that opens (main window, dialogs, message boxes) to the test, on the
    /// window's own thread. The runner sits in &lt;book&gt;/NORTEREL/AgendaSync/ (run-tests.sh lays it
    /// out), so Program.Main finds the sample book two folders up.
    /// </summary>
    internal static class Schermo
    {
        internal static readonly string CartellaProgramma = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar;
        internal static readonly string Quaderno = Path.GetFullPath(Path.Combine(CartellaProgramma, "..", "..")) + Path.DirectorySeparatorChar;

        private static readonly System.Collections.Concurrent.BlockingCollection<Action> richieste = CreaThreadUI();

        private static System.Collections.Concurrent.BlockingCollection<Action> CreaThreadUI()
        {
            var coda = new System.Collections.Concurrent.BlockingCollection<Action>();
            var ui = new Thread(() => { foreach (var azione in coda.GetConsumingEnumerable()) azione(); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            return coda;
        }

        /// <summary>Shared configuration with the settings of an automatic start that does not start by itself, and no account.</summary>
        internal static DataSetConfig Impostazioni()
        {
            var config = new DataSetConfig();
            var imp = config.Impostazioni.NewImpostazioniRow();
            imp.percorso = imp.percorsolocale = Quaderno;
            imp.primoavvio = imp.autostart = imp.minimizza = false;
            imp.secondi = 60;
            imp.ciclicalendar = 4;
            imp.storico = false;
            config.Impostazioni.AddImpostazioniRow(imp);
            return config;
        }

        /// <summary>Drops the configuration files and their backups, then writes config as the shared configuration.</summary>
        internal static void ScriviConfigurazione(DataSetConfig config)
        {
            foreach (var f in Directory.GetFiles(CartellaProgramma, "GOCA*.xml*")) File.Delete(f);
            config.WriteXml(CartellaProgramma + "GOCASYNC.xml");
        }

        /// <summary>The shared configuration as the program last wrote it (GOCASYNC.xml beside the exe).</summary>
        internal static DataSetConfig Configurazione()
        {
            var config = new DataSetConfig();
            config.ReadXml(CartellaProgramma + "GOCASYNC.xml");
            return config;
        }

        /// <summary>The book's path as the program last wrote it in the local configuration (GOCALOCA.xml).</summary>
        internal static string PercorsoServer()
        {
            var locale = new DataSetConfigLocale();
            locale.ReadXml(CartellaProgramma + "GOCALOCA.xml");
            return locale.Configurazioni.First().PercorsoServer;
        }

        /// <summary>Starts Program.Main(args) and calls gestore for each window shown (or only created, with nascoste), until Main returns.</summary>
        internal static void Avvia(string[] args, Action<Form> gestore, int secondi = 60, bool nascoste = false)
        {
            Exception errore = null;
            var visti = new HashSet<Form>();
            bool finito = false;
            // Mono's Windows Forms keeps to the thread that first used it, so every start of the
            // program runs on the same UI thread.
            richieste.Add(() =>
            {
                try { typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args }); }
                catch (Exception ex) { errore = errore ?? ex; }
                finally { finito = true; }
            });
            var limite = DateTime.Now.AddSeconds(secondi);
            while (!finito)
            {
                Thread.Sleep(100);
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!f.IsHandleCreated || !(f.Visible || nascoste) || visti.Contains(f)) continue;
                    visti.Add(f);
                    f.BeginInvoke((Action)(() =>
                    {
                        try { gestore(f); }
                        catch (Exception ex) { errore = errore ?? ex; Chiudi(f); }
                    }));
                }
                if (DateTime.Now > limite)
                {
                    if (errore is TimeoutException) break;
                    errore = errore ?? new TimeoutException("Il programma non si è chiuso in tempo");
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.BeginInvoke((Action)(() => Chiudi(f)));
                    limite = DateTime.Now.AddSeconds(10);
                }
            }
            // The program never disposes its dialogs, and Mono's finalizer of an undisposed form
            // crashes the runner at exit: they are disposed here, on the UI thread.
            var chiusi = new ManualResetEventSlim();
            richieste.Add(() => { foreach (var f in visti) f.Dispose(); chiusi.Set(); });
            chiusi.Wait(10000);
            if (errore != null) throw new Exception("Errore durante l'esecuzione", errore is TargetInvocationException ? errore.InnerException : errore);
        }

        /// <summary>Caption and text of a message box (Mono keeps the text in a private field).</summary>
        internal static string Testo(Form f)
        {
            var campi = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(c => c.FieldType == typeof(string)).Select(c => c.GetValue(f) as string);
            return f.Text + "\n" + string.Join("\n", campi.Where(s => s != null));
        }

        internal static bool ÈMessaggio(Form f)
        {
            return f.GetType().Name == "MessageBoxForm";
        }

        /// <summary>Answers a message box or dialog with the given result.</summary>
        internal static void Rispondi(Form f, DialogResult risposta)
        {
            f.DialogResult = risposta;
            f.Close();
        }

        internal static void Chiudi(Form f)
        {
            if (f.Modal) f.DialogResult = DialogResult.Cancel;
            f.Close();
        }

        internal static T Campo<T>(object o, string nome)
        {
            return (T)o.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Raises the Click of a menu item, as the tray menu does when it is open.</summary>
        internal static void Menu(object form, string voce)
        {
            typeof(ToolStripItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Campo<ToolStripMenuItem>(form, voce), new object[] { EventArgs.Empty });
        }

        internal static void Clic(object form, string pulsante)
        {
            Campo<Button>(form, pulsante).PerformClick();
        }

        /// <summary>Lets the window's own message loop run for a while (timers, layout).</summary>
        internal static void Attendi(int millisecondi)
        {
            var fine = DateTime.Now.AddMilliseconds(millisecondi);
            while (DateTime.Now < fine) { Application.DoEvents(); Thread.Sleep(20); }
        }
    }
}
