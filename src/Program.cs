/*
 * Starts a Windows Forms sync of appointments to Google Calendar once the startup checks pass.
 * Main configures log4net and exits if another process with the same executable name is running.
 * It requires a first argument that picks manual or automatic mode. It then finds the local and
 * server root folders from the executable's location and an optional network file, and checks that
 * the program folder exists on the server. It builds the configuration and credential paths in the
 * static fields, all before creating FormSync. With no arguments it only shows the version and
 * exits.
 */
using System;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Util.Store;
using Event = Google.Apis.Calendar.v3.Data.Event;
using System.IO;
using Google.Apis.Services;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.PeopleService.v1;
using log4net;
using log4net.Config;
using System.Reflection;
using AgendaSync.Properties;

namespace AgendaSync
{
    static class Program
    {
        #region "PROPRIETA"

        internal const string msgBoxCaption = "Nordvale S.R.L - Google Calendar Sync";

        internal const int opPerSecQuota = 1500;

        /// <summary>
        /// OAuth scope for Google Calendar, with full access rather than read-only.
        /// </summary>
        internal static string[] Scopes = { CalendarService.Scope.Calendar };
        /// <summary>
        /// OAuth scope for the People API contacts.
        /// </summary>
        internal static string[] ScopesPeople = { PeopleServiceService.Scope.Contacts };
        internal static string ApplicationName = "Nordvale Google Calendar Sync";

        /// <summary>
        /// A bare file name by default. Main replaces it with a full path under the server folder
        /// unless isDebug is set.
        /// </summary>
        internal static string fileConfig = "GOCASYNC.xml";
        internal static string fileConfigLocal = "GOCALOCA.xml";
        internal static bool isManuale = false;

        /// <summary>
        /// Static initializers run only once, so this copy is not kept in step with isManuale. Main
        /// therefore sets it again each time it changes the mode.
        /// </summary>
        internal static bool isAutomatico = !isManuale;

        /// <summary>
        /// Stays true unless CONFRETE.pix exists and its first line is not empty.
        /// </summary>
        internal static bool isServer = true;

        internal static bool isDebug = false;

        internal static string pathLocale = "";
        /// <summary>
        /// Main builds paths by plain concatenation, so this value must end with a directory
        /// separator. The value from CONFRETE.pix is used as written, after trimming.
        /// </summary>
        internal static string pathServer = "";
        internal static string pathCredenziali = "";
        internal static string pathAppunta = "", pathAppucale = "", pathPazienti = "";
        
        /// <summary>
        /// GetCurrentMethod runs in the static initializer, so DeclaringType is Program and the
        /// logger is named after it.
        /// </summary>
        internal static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// An IANA time zone name, not a Windows time zone id.
        /// </summary>
        internal static string timeZone = "Europe/Rome";

        [STAThread]
        static void Main(string[] args)
        {
            // log4net reads its appenders from the exe's config file.
            XmlConfigurator.Configure();
            // controllo se è già attiva una istanza
            if (System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() > 1) return;

            // se ci sono parametri li leggo altrimenti do solo messaggio di esecuzione
            if (args.Length > 0)
            {
                // leggo parametri di avvio

                try
                {

                    // primo parametro modalità di avvio M4G3_5YNC manuale A4G3_5YNC automatico
                    if (!string.IsNullOrEmpty(args[0]) && args[0] == "M4G3_5YNC")
                    {
                        isManuale = true;
                        // Keeps the mirror flag in step, because its initializer ran before the
                        // arguments were read.
                        isAutomatico=!isManuale;
                        logger.Info("Avviato in modalità manuale");
                    }
                       
                    else if (!string.IsNullOrEmpty(args[0]) && args[0] == "A4G3_5YNC")
                    {
                        isManuale = false;
                        isAutomatico = !isManuale;
                        logger.Info("Avviato in modalità automatica");
                    }
                      
                    else
                    {
                        // Only the two exact, case-sensitive values are accepted. Any other first
                        // argument stops startup.
                        MessageBox.Show("Attenzione il parametro di avvio non è valido!", msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    pathLocale = Path.GetDirectoryName(Application.ExecutablePath);
                    // Goes two folders up from the executable's folder, and the result keeps a
                    // trailing separator. For example, an exe in C:\Q\NORTEREL\AgendaSync\ gives
                    // C:\Q\.
                    pathLocale = Path.GetFullPath(Path.Combine(pathLocale, @"..\..\"));
                    logger.Info("Percorso quaderno locale: " + pathLocale);

                    // Three cases follow. With no file, this PC is the server and both roots are
                    // the same. With an empty file or empty first line, this PC is also the
                    // server. Otherwise the first line names the server root, and it must be
                    // reachable.
                    if (File.Exists(pathLocale + "CONFIG\\CONFRETE.pix"))
                    {

                        isServer = false;
                        // ci sono rete impostazioni rete
                        var configRete = File.ReadAllLines(pathLocale + "CONFIG\\CONFRETE.pix");

                        // se nel file il percorso è vuoto vuota il pc è il server
                        if (configRete.Length == 0 || string.IsNullOrEmpty(configRete[0]))
                        {
                            isServer = true;
                            pathServer = pathLocale;
                        }
                        else
                        {

                            // Only the first line is read. Any later lines are ignored.
                            if (!Directory.Exists(configRete[0].Trim()))
                            {
                                logger.Info("Percorso non raggiungibile: " + configRete[0].Trim());
                                // A client whose server path can't be reached stops here, before
                                // the form is created.
                                MessageBox.Show("Il pc è un client ma il percorso server non è raggiungibile!", msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else
                            {
                                pathServer = configRete[0].Trim();
                            }

                        }

                    }
                    else
                    {
                        pathServer = pathLocale;
                    }

                    
                    logger.Info("Percorso quaderno server: " + pathServer);

                    // percorso reale del file di configurazione di rete                                      
                    if (!isDebug && !Directory.Exists(pathServer + "NORTEREL\\AgendaSync\\"))
                    {
                        // The check is skipped in debug mode, where the fixed test folders below
                        // are used instead.
                        MessageBox.Show("La cartella del programma AgendaSync non è presente sul server!", msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {   
                        // debug
                        if (isDebug)
                        {   
                            pathServer = @"C:\SELSALOR\PoliwinTestAgenda\";
                            pathLocale = @"C:\SELSALOR\PoliwinTestAgenda\";
                            fileConfig = "GOCASYNC.xml";
                            fileConfigLocal = "GOCALOCA.xml";
                            // In debug, both config names stay relative, so they resolve against
                            // the process working directory.
                            pathCredenziali = "";
                        }
                        else
                        {
                            // The shared configuration and the credentials live on the server.
                            // GOCALOCA.xml sits under the local root, so each PC can have its own.
                            fileConfig = pathServer + "NORTEREL\\AgendaSync\\GOCASYNC.xml";
                            fileConfigLocal = pathLocale + "NORTEREL\\AgendaSync\\GOCALOCA.xml";
                            pathCredenziali = pathServer + "NORTEREL\\AgendaSync\\";

                        }                      
                    }

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Blocks until the form closes. All paths and mode flags must be set before
                    // this call.
                    Application.Run(new FormSync());

                }
                catch (Exception ex)
                {
                    // Only the exception message is shown, and nothing is written to the log here.
                    MessageBox.Show(ex.Message, msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            else
                MessageBox.Show("Procedura di sincronizzazione degli appuntamenti su Google Calendar" + Environment.NewLine + Environment.NewLine +
                    "Versione " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Environment.NewLine + Environment.NewLine +
                    "Programma chiamante quaderno",
                    msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            
        }


    }
}
