/*
 * Loads the Quaderno configuration and data for a form that syncs appointments with Google
 * Calendar and handles contacts through a second background worker. On load it prepares the tray
 * icon animation and wires both workers. It then reads settings, resets the counters, applies the
 * saved window state and reads the PIX text files into the AGENDAMEDICI and AGENDASTUDI tables. In
 * automatic mode it starts the sync timer and the first sync. CaricaDatiQuaderno fills appunta,
 * appucale and pazienti from the USER and DATI archives, turns the stored hours into DateTime
 * values and reports problems through bgWorker. Scratch fields such as i, line and filePix are
 * shared and overwritten by each method that uses them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.PeopleService.v1;
using System.Data.Odbc;
using System.Data.OleDb;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Selects how CaricaDatiQuaderno reads the archives: true uses ODBC with a filtered
        /// appointment query plus appucale; false uses OleDb and reads every APPUNTA and PAZIENTI
        /// row.
        /// </summary>
        private bool isOdbc = true;

        /// <summary>
        /// secondi and secondiMax are both set from the secondi setting by RefreshContatori.
        /// </summary>
        private int secondi;
        private int secondiMax;
        private int calendariSync;
        private int calendariAttivi;
        private int gruppiContatti;
        private int tempNum;
        /// <summary>
        /// Row counter shared by the CaricaConfigQuaderno loops; the icon loop in FormSync_Load
        /// declares its own local i, which hides this field.
        /// </summary>
        private int i;
        private int percentuale;
        private int percPerCal;
        private int apInseritiOff;
        private int apModificatiOff;
        private int apCancellatiOff;
        private int apInseritiOn;
        private int apModificatiOn;
        private int apCancellatiOn;
        /// <summary>
        /// Set to cicliLeggiCalendar at the end of loading, after RefreshContatori has replaced the
        /// constructor default with the configured value.
        /// </summary>
        private int cicloInCorso;
        private int cicliLeggiCalendar;
        private int errIns;
        private int errMod;
        private int errCanc;
        /// <summary>
        /// filePix holds the path being read, so the catch in CaricaConfigQuaderno can name that
        /// file in its error message.
        /// </summary>
        private string percorsoQuaderno;
        private string filePix;
        private string line;
        private string iniziali;
        private string telefono;
        private string note;
        private string noteTmp;
        private string[] noteArray;

        /// <summary>
        /// Set to true when appucale.dbf is missing and has to be created.
        /// </summary>
        private bool resettaTutto = false;

        private DataSetDati.pazientiRow paziente;
        private OdbcConnection odbcConnectionUser;
        private OdbcDataAdapter odbcDataAdapter;
        private OdbcCommand odbcCmd;

        private bool result;
        private bool syncError;
        private bool caricato;

        private CalendarService service;
        private PeopleServiceService peopleService;

        private const string dtFormat = "dd/MM/yyyy HH:mm:ss";
        /// <summary>
        /// Lower bound on db_datatim in the ODBC appointment query, so rows changed since the last
        /// sync are read even if dated in the past.
        /// </summary>
        private DateTime minSincro;
        private DateTime inizioSincro;
        private DateTime ultimoUpload;
        private TimeSpan timeIn;
        private TimeSpan timeOut;
        private StringBuilder qry = new StringBuilder();
        private Google.Apis.Calendar.v3.EventsResource.GetRequest getRequest;
        private Google.Apis.Calendar.v3.EventsResource.UpdateRequest updateReq;

        private int currentIcon = 0;
        /// <summary>
        /// Fifteen frames that timerNotify cycles through on the tray icon.
        /// </summary>
        private Icon[] icoNotify = new Icon[15];

        private IContainer components;
        private Button btnSync;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;
        private Panel panelTop;
        private TextBox txtArea;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private TextBox txtSecondi;
        private Panel panel2;
        private PictureBox pictureBox1;
        private Button btnStop;
        private System.Windows.Forms.Timer timerSync;
        private BackgroundWorker bgWorker;
        private Button btnConfig;
        private Button btnStart;
        private Panel panelMain;
        private Label lblSecondi;
        private Button btnEspandi;
        private Button btnRiduci;
        private DataSetConfig dataSetConfig1;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel5;
        private Panel panel4;
        private Panel panel3;
        private Panel panel1;
        private Panel panel6;
        private Label label3;
        private Label txtSincronizzati;
        private Label txtTotCalendari;
        private Label label4;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label txtCancellazioni;
        private Label txtModifiche;
        private Label txtInserimenti;
        private Button btnReset;
        private DataSetUser dataSetUser1;
        private ToolStripStatusLabel toolStripInseriti;
        private DataSetDati dataSetDati1;
        private DataSetConfigQuaderno dataSetConfigQuaderno1;
        private ToolTip toolTip1;
        private Label label12;
        private Label txtCancellazioniOnline;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label txtModificheOnline;
        private Label label5;
        private Label txtInserimentiOnline;
        private Label label2;
        private ToolStripStatusLabel lblTotIns;
        private ToolStripStatusLabel toolStripModificati;
        private ToolStripStatusLabel lblTotMod;
        private ToolStripStatusLabel toolStripCancellati;
        private ToolStripStatusLabel lblTotCanc;
        private NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timerNotify;
        private Button btnContatti;
        private ImageList imageList1;
        private DataSetConfigLocale dataSetConfigLocale1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuChiudi;
        private BackgroundWorker bgWorkerContatti;
        private ToolStripMenuItem toolStripMenuMostra;
        private Button btnStampa;
        private DataSetLog dataSetLog1;
        private Button btnStopSync;

        public FormSync()
        {
            InitializeComponent();

            // The manual start and stop controls and the seconds field are enabled only in
            // automatic mode.
            btnStart.Enabled = btnStop.Enabled = lblSecondi.Enabled = txtSecondi.Enabled = Program.isAutomatico;

            // Default cycle count, used until RefreshContatori reads ciclicalendar from the
            // settings.
            cicliLeggiCalendar = 4;

            cicloInCorso = 0;
        }

        private void FormSync_Load(object sender, EventArgs e)
        {
            // Mono raises Load again when the window is recreated (ShowInTaskbar below); .NET raises it once.
            if (caricato) return;
            caricato = true;

            // Frames are numbered from 1 on disk, so slot 0 loads agesync_1.ico and slot 14 loads
            // agesync_15.ico. The debug build reads a relative folder and other builds read the
            // folder under pathLocale.
            for (int i = 0; i < icoNotify.Length; i++)
            {
                if (Program.isDebug)
                    icoNotify[i] = new Icon(string.Format(@"img\agesync_{0}.ico", i + 1));
                else
                    icoNotify[i] = new Icon(string.Format(Program.pathLocale + @"NORTEREL\AgendaSync\img\agesync_{0}.ico", i + 1));
            }

            // Handlers are attached here instead of in the constructor. Because of the caricato
            // guard, they are attached once even if Load is raised twice.
            timerNotify.Tick += TimerNotify_Tick;
            timerSync.Tick += TimerSync_Tick;

            bgWorker.DoWork += new DoWorkEventHandler(BackgroundWorkerSync_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerSync_RunWorkerCompleted);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorkerSync_ProgressChanged);

            bgWorkerContatti.DoWork += BgWorkerContatti_DoWork;
            bgWorkerContatti.RunWorkerCompleted += BgWorkerContatti_RunWorkerCompleted;
            bgWorkerContatti.ProgressChanged += BgWorkerContatti_ProgressChanged;

            // Settings have to be loaded before RefreshContatori, and everything below reads
            // Impostazioni.First().
            CaricaConfigurazioni();
            // A configuration that cannot be read or written closes the form: nothing more is
            // loaded or started.
            if (IsDisposed) return;
            RefreshContatori();

            // Starts the cycle counter at the configured limit read just above.
            cicloInCorso = cicliLeggiCalendar;

            if (dataSetConfig1.Impostazioni.First().ridotto)
            {
                btnRiduci.Visible = false;
                btnEspandi.Visible = true;
                // In reduced mode the form is shortened by the height of panelMain, which hides
                // it; btnEspandi is shown so the panel can be brought back.
                this.Height -= panelMain.Height;
            }

            if (dataSetConfig1.Impostazioni.First().minimizza)
            {
                // The window is taken out of the taskbar, minimised and hidden, so only the tray
                // icon remains.
                base.ShowInTaskbar = false;
                base.WindowState = FormWindowState.Minimized;
                this.Hide();
                // Mono recreates the window after Load (ShowInTaskbar) and shows it restored: once shown, it is minimised again, and so hidden.
                Shown += (s, a) => BeginInvoke(new MethodInvoker(() => WindowState = FormWindowState.Minimized));
            }

            // PIX configuration is read after the window setup. On an error it closes the form,
            // which is why IsDisposed is checked again.
            CaricaConfigQuaderno();
            if (IsDisposed) return;

            // The timer is started before the first AvviaSincro, and the busy check prevents a
            // second sync from starting on a worker that is already running.
            if (Program.isAutomatico && dataSetConfig1.Impostazioni.First().autostart && !bgWorker.IsBusy)
            {
                timerSync.Start();
                AvviaSincro(false);
            }
        }

        private void TimerNotify_Tick(object sender, EventArgs e)
        {
            notifyIcon1.Icon = icoNotify[currentIcon];
            currentIcon++;
            // Wraps the frame index from 14 back to 0, so the animation loops.
            if (currentIcon == icoNotify.Length)
            {
                currentIcon = 0;
            }
        }

        #region METODI PRIVATI
        // Carica le configurazioni in tabelle in memoria, dalle PIX utilizzate dal Quaderno
        private void CaricaConfigQuaderno()
        {
            try
            {
                dataSetConfigQuaderno1.Clear();
                dataSetConfigQuaderno1.AGENDAMEDICI.AddAGENDAMEDICIRow(0, "Note Giornaliere", 0, "167,155,142", new TimeSpan(0,0,0), 0, false);
                // AGSTUMED.PIX elenco degli studi
                filePix = Program.pathServer + @"CONFIG\AGSTUMED.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // One doctor per line, numbered from 1 in file order. Colour,
                            // duration, manager and studio count are filled later from the other
                            // files.
                            dataSetConfigQuaderno1.AGENDAMEDICI.AddAGENDAMEDICIRow(i, line.Trim(), 0, null, new TimeSpan(0, 0, 0), 1, false);
                            i++;
                        }
                    }
                }
                else
                {
                    // A missing list only warns. The later doctor files then find only row 0, so
                    // each of their lines fails the row-count check and is skipped.
                    MessageBox.Show("Il file di configurazione non esiste: " + Program.pathServer + @"CONFIG\AGSTUMED.PIX", "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // COLORI.PIX colore particella
                filePix = Program.pathServer + @"CONFIG\COLORI.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Lines beyond the number of doctors are ignored; missing lines leave
                            // the defaults set in AddAGENDAMEDICIRow.
                            if (dataSetConfigQuaderno1.AGENDAMEDICI.Rows.Count > i)
                            { dataSetConfigQuaderno1.AGENDAMEDICI[i].db_agmecolorargb = line.Trim(); }
                            i++;
                        }
                    }
                }

                // AGMEDDUR.PIX durata in minuti delle particelle
                filePix = Program.pathServer + @"CONFIG\AGMEDDUR.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Hours are read from characters 0-1 and minutes from characters 3-4,
                            // so "01:30" gives 1 h 30 min. A line shorter than five characters or
                            // a non-numeric value throws, and the outer catch closes the form.
                            if (dataSetConfigQuaderno1.AGENDAMEDICI.Rows.Count > i)
                            { dataSetConfigQuaderno1.AGENDAMEDICI[i].db_agmeapdur = new TimeSpan(Convert.ToInt16(line.Substring(0, 2)), Convert.ToInt16(line.Substring(3, 2)), 0); }
                            i++;
                        }
                    }
                }		

                // AGECOUTE.PIX gestore delle segreterie
                filePix = Program.pathServer + @"CONFIG\AGECOUTE.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (dataSetConfigQuaderno1.AGENDAMEDICI.Rows.Count > i)
                            { dataSetConfigQuaderno1.AGENDAMEDICI[i].db_agmeutcod = Convert.ToInt32(line.Trim()); }
                            i++;
                        }
                    }
                }

                // AGMEDNUM.PIX numero di studi per medico
                filePix = Program.pathServer + @"CONFIG\AGMEDNUM.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (dataSetConfigQuaderno1.AGENDAMEDICI.Rows.Count > i)
                            {
                                tempNum = 1;
                                // Only the first two characters (or a shorter line) are parsed; a
                                // failed parse or a zero both end up as 1, so every doctor has at
                                // least one studio.
                                int.TryParse(line.Length > 2 ? line.Substring(0, 2) : line, out tempNum);
                                if (tempNum == 0) { tempNum = 1; }
                                dataSetConfigQuaderno1.AGENDAMEDICI[i].db_agmestcod = tempNum;
                            }
                            i++;
                        }
                    }
                }

                // The count excludes the fixed row 0.
                Program.logger.Info("Medici caricati: " + (dataSetConfigQuaderno1.AGENDAMEDICI.Rows.Count - 1));
                
                // AGSTUNUM.PIX numero di studi
                dataSetConfigQuaderno1.AGENDASTUDI.AddAGENDASTUDIRow(0, "Note Giornaliere", 0, 0);
                filePix = Program.pathServer + @"CONFIG\AGSTUNUM.PIX";
                // The first line holds the studio count, clamped to 2..20. For example, "25" gives
                // 20. An empty file or non-numeric text leaves 0 or 1, which becomes 2.
                int studi = 1;
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        if ((line = reader.ReadLine()) != null)
                        { int.TryParse(line.Trim(), out studi); }
                        if (studi < 2) { studi = 2; }
                        else if (studi > 20) { studi = 20; }

                        i = 1;
                        // Reads one code per studio from the lines after the count. When the file
                        // runs out, the remaining studios get code 1; a non-numeric line throws
                        // into the outer catch.
                        while (i <= studi)
                        {
                            if (!reader.EndOfStream)
                            {
                                line = reader.ReadLine();
                                if (line != null)
                                {
                                    dataSetConfigQuaderno1.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i, Convert.ToInt16(line.Trim()), 0);
                                }
                                else
                                {
                                    dataSetConfigQuaderno1.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i, 1, 0);
                                }
                            }
                            else
                            {
                                dataSetConfigQuaderno1.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i, 1, 0);
                            }
                            i++;
                        }
                    }
                }
                else
                {
                    // Without this file only the fixed row 0 exists, so AGSTUNOM and AGSTUINT
                    // lines are all skipped.
                    MessageBox.Show("Il file di configurazione non esiste: " + Program.pathServer + @"CONFIG\AGSTUNUM.PIX", "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                // AGSTUNOM.PIX nome del singolo studio
                filePix = Program.pathServer + @"CONFIG\AGSTUNOM.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Names and interruption counts apply only to studios created from
                            // AGSTUNUM.PIX; extra lines are ignored.
                            if (dataSetConfigQuaderno1.AGENDASTUDI.Rows.Count > i)
                            { dataSetConfigQuaderno1.AGENDASTUDI[i].db_agstdescr = line.Trim(); }
                            i++;
                        }
                    }
                }

                // AGSTUINT.PIX numero di interruzioni per ogni studio
                filePix = Program.pathServer + @"CONFIG\AGSTUINT.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader reader = new StreamReader(filePix, Encoding.Default))
                    {
                        i = 1;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (dataSetConfigQuaderno1.AGENDASTUDI.Rows.Count > i)
                            { dataSetConfigQuaderno1.AGENDASTUDI[i].db_agsttiapcod = Convert.ToInt16(line.Trim()); }
                            i++;
                        }
                    }
                }

                Program.logger.Info("Studi caricati: " + (dataSetConfigQuaderno1.AGENDASTUDI.Rows.Count - 1));
            }
            catch (Exception ex)
            {
                // filePix is the last path assigned before the failure. Closing disposes the form,
                // and FormSync_Load stops when it checks IsDisposed.
                MessageBox.Show(filePix + Environment.NewLine + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        // Aggiorna le informazioni di stato e contatori
        private void RefreshContatori()
        {
            // Active users are counted as the calendars to sync; users whose esporta is null or
            // false are not counted as contact groups.
            calendariAttivi = (from x in dataSetConfig1.Utenti where x.attivo select x).Count();
            txtTotCalendari.Text = calendariAttivi.ToString();

            gruppiContatti = (from x in dataSetConfig1.Utenti where !x.IsesportaNull() && x.esporta == true select x).Count();

            // Resets the countdown and its reload value from the settings and zeroes the
            // synced-calendar count.
            secondi = secondiMax = dataSetConfig1.Impostazioni.First().secondi;
            txtSecondi.Text = secondi.ToString();

            calendariSync = 0;

            cicliLeggiCalendar = dataSetConfig1.Impostazioni.First().ciclicalendar;

            txtSincronizzati.Text = calendariSync.ToString();
        }

        // Carica dati dai dataset
        private bool CaricaDatiQuaderno()
        {
            // Stays false unless both archives load and every row's times are converted, so the
            // caller can tell whether the tables are usable.
            result = false;
            percorsoQuaderno = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;

            if (!dataSetConfig1.Impostazioni.First().IsultimosyncNull())
            { Program.logger.Debug("Datetime ultimosync generale: " + dataSetConfig1.Impostazioni.First().ultimosync.ToString()); }

            if (dataSetConfig1.Impostazioni.First().IsultimosyncNull())
            { minSincro = DateTime.Now; }
            else
            {
                // Uses the earlier of the last sync and now. A null or future ultimosync gives
                // now, so the query never looks ahead of the clock.
                minSincro = DateTime.Compare(dataSetConfig1.Impostazioni.First().ultimosync, DateTime.Now) < 0 ? dataSetConfig1.Impostazioni.First().ultimosync : DateTime.Now;
            }
            Program.logger.Debug("Datetime minSincro generale: " + minSincro.ToString());

            try
            {
                dataSetUser1.Clear();
                dataSetDati1.Clear();
                dataSetLog1.Clear();

                if (isOdbc)
                {
                    Program.logger.Debug("Carico dataset user: " + percorsoQuaderno + @"USER");
                    using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + @"USER", true, true, false)))
                    {
                        odbcConnectionUser.Open();
                        // With Deleted Off, deleted DBF rows are returned, and IIF(deleted())
                        // marks them with 'D' in controllo. Deleted On is restored before appucale
                        // is read on the same connection.
                        odbcCmd = new OdbcCommand("Set Deleted Off;", odbcConnectionUser);
                        Program.logger.Debug(odbcCmd.CommandText);
                        odbcCmd.ExecuteNonQuery();

                        // Keeps daily notes (studio 0 and doctor 0), rows with a description and
                        // rows with db_guardia 'F'. Each kept row must also be dated today or
                        // later, or have db_datatim at or after now or minSincro.
                        odbcCmd = new OdbcCommand("SELECT *,IIF(deleted(),'D','') as controllo FROM APPUNTA where ((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> '') OR (db_guardia = 'F')) AND ( db_apdata >= DATE() OR db_datatim >= DATETIME() OR db_datatim >= ? );", odbcConnectionUser);
                        Program.logger.Debug(odbcCmd.CommandText);
                        // ODBC binds by position, so this value fills the single "?" regardless of
                        // its name.
                        odbcCmd.Parameters.Add("@p1", OdbcType.DateTime).Value = minSincro;
                        odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                        odbcDataAdapter.Fill(dataSetUser1.appunta);

                        odbcCmd = new OdbcCommand("Set Deleted On;", odbcConnectionUser);
                        Program.logger.Debug(odbcCmd.CommandText);
                        odbcCmd.ExecuteNonQuery();

                        // If appucale.dbf is missing, it is created empty, appucale stays unfilled
                        // and resettaTutto records the case.
                        if (!File.Exists(percorsoQuaderno + @"USER\appucale.dbf"))
                        {
                            resettaTutto = true;
                            GUtils.CreaArchivio(percorsoQuaderno + @"USER", "appucale");
                        }
                        else
                        {
                            new AgendaSync.DataSetUserTableAdapters.appucaleTableAdapter() { Connection = odbcConnectionUser }.Fill(dataSetUser1.appucale);
                        }
                    }

                    Program.logger.Debug("Carico dataset dati: " + percorsoQuaderno + @"DATI");
                    using (OdbcConnection odbcConnectionDati = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + @"DATI", true, true, false)))
                    {
                        // Patients come from the DATI folder over their own connection, which is
                        // closed once the table is filled.
                        new AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter() { Connection = odbcConnectionDati }.Fill(dataSetDati1.pazienti);
                    }
                }
                else
                {
                    // This branch has no date filter and does not read appucale, so every
                    // appointment row and every patient is loaded.
                    using (OleDbConnection cnUser = new OleDbConnection(GUtils.GetConnectionString(percorsoQuaderno + @"USER", false, true, false)))
                    {
                        OleDbDataAdapter da = new OleDbDataAdapter("SELECT *,IIF(deleted(),'D','') as controllo FROM APPUNTA", cnUser);
                        da.Fill(dataSetUser1.appunta);
                    }
                    using (OleDbConnection cnDati = new OleDbConnection(GUtils.GetConnectionString(percorsoQuaderno + @"DATI", false, true, false)))
                    {
                        OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM PAZIENTI", cnDati);
                        da.Fill(dataSetDati1.pazienti);
                    }
                }

                Program.logger.Debug("Conversione datetime");
                foreach (DataSetUser.appuntaRow row in dataSetUser1.appunta)
                {
                    try
                    {
                        // Times are stored as decimal hours.minutes. Negative values become 0, and
                        // 9.30 formats as "09.30", giving hours "09" and minutes "30", that is
                        // 9:30.
                        if (row.db_aporein < decimal.Zero)
                        {
                            row.db_aporein = 0;
                        }
                        timeIn = new TimeSpan(Convert.ToInt16(row.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(row.db_aporein.ToString("00.00").Substring(3, 2)), 0);
                    }
                    catch (Exception exc)
                    {
                        Program.logger.Error("Errore conversione decimal db_aporein in datetime " + exc.Message + " : " + row.db_aporein.ToString());
                        bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + row.db_aporein.ToString());
                        // A value that cannot be converted is logged, reported through bgWorker
                        // and treated as midnight, so one bad row does not stop the load.
                        timeIn = new TimeSpan(0,0,0);
                    }

                    try
                    {
                        if (row.db_aporeou < decimal.Zero)
                        {
                            row.db_aporeou = 0;
                        }
                        timeOut = new TimeSpan(Convert.ToInt16(row.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(row.db_aporeou.ToString("00.00").Substring(3, 2)), 0);
                    }
                    catch (Exception exc)
                    {
                        Program.logger.Error("Errore conversione decimal db_aporeou in datetime " + exc.Message + " : " + row.db_aporeou.ToString());
                        bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + row.db_aporeou.ToString());
                        timeOut = new TimeSpan(0,0,0);
                    }

                    // The start keeps the appointment's date and takes the start time. The end
                    // uses the same day with the end time, so an end hour earlier than the start
                    // produces an end before the start.
                    row.db_apdata = new DateTime(row.db_apdata.Year, row.db_apdata.Month, row.db_apdata.Day, timeIn.Hours, timeIn.Minutes, 0);
                    row.db_apdataou = new DateTime(row.db_apdata.Year, row.db_apdata.Month, row.db_apdata.Day, timeOut.Hours, timeOut.Minutes, 0);
                }

                result = true;
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message;

                // When the patient table has row errors, the message lists each row's RowError
                // instead of the exception text.
                if (dataSetDati1.pazienti.HasErrors)
                {
                    errMsg = String.Empty;
                    DataRow[] oggErr = dataSetDati1.pazienti.GetErrors();

                    foreach (DataRow item in oggErr)
                    {
                        errMsg = errMsg + item.RowError + Environment.NewLine;
                    }
                }

                MessageBox.Show(errMsg, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The error is shown in a dialog and also sent through bgWorker; result stays
                // false.
                bgWorker.ReportProgress(percentuale, errMsg);
            }

            return result;
        }
        #endregion
    }
}
