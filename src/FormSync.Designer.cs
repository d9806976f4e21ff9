namespace AgendaSync
{
    partial class FormSync
    {
        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSync));
            this.panelTop = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnSync = new System.Windows.Forms.Button();
            this.btnStopSync = new System.Windows.Forms.Button();
            this.btnConfig = new System.Windows.Forms.Button();
            this.btnContatti = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnStampa = new System.Windows.Forms.Button();
            this.btnRiduci = new System.Windows.Forms.Button();
            this.btnEspandi = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.lblSecondi = new System.Windows.Forms.Label();
            this.txtSecondi = new System.Windows.Forms.TextBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTotCalendari = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSincronizzati = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.txtInserimenti = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtModifiche = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCancellazioni = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.txtInserimentiOnline = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtModificheOnline = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtCancellazioniOnline = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtArea = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripInseriti = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblTotIns = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripModificati = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblTotMod = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripCancellati = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblTotCanc = new System.Windows.Forms.ToolStripStatusLabel();
            this.timerSync = new System.Windows.Forms.Timer(this.components);
            this.timerNotify = new System.Windows.Forms.Timer(this.components);
            this.bgWorker = new System.ComponentModel.BackgroundWorker();
            this.bgWorkerContatti = new System.ComponentModel.BackgroundWorker();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuMostra = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuChiudi = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dataSetConfig1 = new AgendaSync.DataSetConfig();
            this.dataSetConfigLocale1 = new AgendaSync.DataSetConfigLocale();
            this.dataSetConfigQuaderno1 = new AgendaSync.DataSetConfigQuaderno();
            this.dataSetUser1 = new AgendaSync.DataSetUser();
            this.dataSetDati1 = new AgendaSync.DataSetDati();
            this.dataSetLog1 = new AgendaSync.DataSetLog();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelMain.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetUser1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetDati1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLog1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.pictureBox1);
            this.panelTop.Controls.Add(this.btnSync);
            this.panelTop.Controls.Add(this.btnStopSync);
            this.panelTop.Controls.Add(this.btnConfig);
            this.panelTop.Controls.Add(this.btnContatti);
            this.panelTop.Controls.Add(this.btnReset);
            this.panelTop.Controls.Add(this.btnStampa);
            this.panelTop.Controls.Add(this.btnRiduci);
            this.panelTop.Controls.Add(this.btnEspandi);
            this.panelTop.Controls.Add(this.btnStart);
            this.panelTop.Controls.Add(this.btnStop);
            this.panelTop.Controls.Add(this.lblSecondi);
            this.panelTop.Controls.Add(this.txtSecondi);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(684, 64);
            this.panelTop.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::AgendaSync.Properties.Resources.LogoInstaller;
            this.pictureBox1.Location = new System.Drawing.Point(6, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(52, 52);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // btnSync
            // 
            this.btnSync.Image = global::AgendaSync.Properties.Resources.icons8_repeat_48;
            this.btnSync.Location = new System.Drawing.Point(64, 6);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(52, 52);
            this.btnSync.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnSync, "Sincronizza");
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // btnStopSync
            // 
            this.btnStopSync.Image = global::AgendaSync.Properties.Resources.icons8_stop_48__2_;
            this.btnStopSync.Location = new System.Drawing.Point(118, 6);
            this.btnStopSync.Name = "btnStopSync";
            this.btnStopSync.Size = new System.Drawing.Size(52, 52);
            this.btnStopSync.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnStopSync, "Interrompi la sincronizzazione");
            this.btnStopSync.UseVisualStyleBackColor = true;
            this.btnStopSync.Click += new System.EventHandler(this.btnStopSync_Click);
            // 
            // btnConfig
            // 
            this.btnConfig.Image = global::AgendaSync.Properties.Resources.icons8_gears_48;
            this.btnConfig.Location = new System.Drawing.Point(172, 6);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new System.Drawing.Size(52, 52);
            this.btnConfig.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnConfig, "Configurazioni");
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // btnContatti
            // 
            this.btnContatti.Image = global::AgendaSync.Properties.Resources.icons8_contacts_48;
            this.btnContatti.Location = new System.Drawing.Point(226, 6);
            this.btnContatti.Name = "btnContatti";
            this.btnContatti.Size = new System.Drawing.Size(52, 52);
            this.btnContatti.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnContatti, "Esporta contatti");
            this.btnContatti.UseVisualStyleBackColor = true;
            this.btnContatti.Click += new System.EventHandler(this.btnContatti_Click);
            // 
            // btnReset
            // 
            this.btnReset.Image = global::AgendaSync.Properties.Resources.icons8_delete_from_cloud_48;
            this.btnReset.Location = new System.Drawing.Point(280, 6);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(52, 52);
            this.btnReset.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnReset, "Reset calendari");
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnStampa
            // 
            this.btnStampa.Image = global::AgendaSync.Properties.Resources.iconfinder_free_06_463021;
            this.btnStampa.Location = new System.Drawing.Point(334, 6);
            this.btnStampa.Name = "btnStampa";
            this.btnStampa.Size = new System.Drawing.Size(52, 52);
            this.btnStampa.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnStampa, "Stampa risultati");
            this.btnStampa.UseVisualStyleBackColor = true;
            this.btnStampa.Click += new System.EventHandler(this.btnStampa_Click);
            // 
            // btnRiduci
            // 
            this.btnRiduci.Image = global::AgendaSync.Properties.Resources.icons8_collapse_48;
            this.btnRiduci.Location = new System.Drawing.Point(388, 6);
            this.btnRiduci.Name = "btnRiduci";
            this.btnRiduci.Size = new System.Drawing.Size(52, 52);
            this.btnRiduci.TabIndex = 7;
            this.toolTip1.SetToolTip(this.btnRiduci, "Riduci");
            this.btnRiduci.UseVisualStyleBackColor = true;
            this.btnRiduci.Click += new System.EventHandler(this.btnRiduci_Click);
            // 
            // btnEspandi
            // 
            this.btnEspandi.Image = global::AgendaSync.Properties.Resources.icons8_expand_48;
            this.btnEspandi.Location = new System.Drawing.Point(388, 6);
            this.btnEspandi.Name = "btnEspandi";
            this.btnEspandi.Size = new System.Drawing.Size(52, 52);
            this.btnEspandi.TabIndex = 8;
            this.toolTip1.SetToolTip(this.btnEspandi, "Espandi");
            this.btnEspandi.UseVisualStyleBackColor = true;
            this.btnEspandi.Visible = false;
            this.btnEspandi.Click += new System.EventHandler(this.btnEspandi_Click);
            // 
            // btnStart
            // 
            this.btnStart.Image = global::AgendaSync.Properties.Resources.icons8_next_48;
            this.btnStart.Location = new System.Drawing.Point(454, 6);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(52, 52);
            this.btnStart.TabIndex = 9;
            this.toolTip1.SetToolTip(this.btnStart, "Avvia il timer");
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Image = global::AgendaSync.Properties.Resources.icons8_pause_squared_48;
            this.btnStop.Location = new System.Drawing.Point(508, 6);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(52, 52);
            this.btnStop.TabIndex = 10;
            this.toolTip1.SetToolTip(this.btnStop, "Ferma il timer");
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblSecondi
            // 
            this.lblSecondi.AutoSize = true;
            this.lblSecondi.Location = new System.Drawing.Point(566, 10);
            this.lblSecondi.Name = "lblSecondi";
            this.lblSecondi.Size = new System.Drawing.Size(110, 13);
            this.lblSecondi.TabIndex = 11;
            this.lblSecondi.Text = "Prossima sincro (sec.)";
            // 
            // txtSecondi
            // 
            this.txtSecondi.Location = new System.Drawing.Point(569, 30);
            this.txtSecondi.Name = "txtSecondi";
            this.txtSecondi.ReadOnly = true;
            this.txtSecondi.Size = new System.Drawing.Size(60, 20);
            this.txtSecondi.TabIndex = 12;
            this.txtSecondi.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tableLayoutPanel1);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMain.Location = new System.Drawing.Point(0, 64);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(684, 110);
            this.panelMain.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.34F));
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel5, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label12, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 2, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(684, 110);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Name = "panel3";
            this.panel3.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label2.Name = "label2";
            this.label2.TabIndex = 0;
            this.label2.Text = "Calendari";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.label8);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Name = "panel5";
            this.panel5.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label8.Name = "label8";
            this.label8.TabIndex = 0;
            this.label8.Text = "Modifiche su Quaderno";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label12.Name = "label12";
            this.label12.TabIndex = 2;
            this.label12.Text = "Modifiche su Google";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtTotCalendari);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtSincronizzati);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 16);
            this.label3.Text = "Attivi:";
            // 
            // txtTotCalendari
            // 
            this.txtTotCalendari.Location = new System.Drawing.Point(120, 8);
            this.txtTotCalendari.Name = "txtTotCalendari";
            this.txtTotCalendari.Size = new System.Drawing.Size(60, 16);
            this.txtTotCalendari.Text = "0";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(110, 16);
            this.label4.Text = "Sincronizzati:";
            // 
            // txtSincronizzati
            // 
            this.txtSincronizzati.Location = new System.Drawing.Point(120, 30);
            this.txtSincronizzati.Name = "txtSincronizzati";
            this.txtSincronizzati.Size = new System.Drawing.Size(60, 16);
            this.txtSincronizzati.Text = "0";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label5);
            this.panel4.Controls.Add(this.txtInserimenti);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Controls.Add(this.txtModifiche);
            this.panel4.Controls.Add(this.label7);
            this.panel4.Controls.Add(this.txtCancellazioni);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Name = "panel4";
            this.panel4.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(110, 16);
            this.label5.Text = "Inserimenti:";
            // 
            // txtInserimenti
            // 
            this.txtInserimenti.Location = new System.Drawing.Point(120, 8);
            this.txtInserimenti.Name = "txtInserimenti";
            this.txtInserimenti.Size = new System.Drawing.Size(60, 16);
            this.txtInserimenti.Text = "0";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(6, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(110, 16);
            this.label6.Text = "Modifiche:";
            // 
            // txtModifiche
            // 
            this.txtModifiche.Location = new System.Drawing.Point(120, 30);
            this.txtModifiche.Name = "txtModifiche";
            this.txtModifiche.Size = new System.Drawing.Size(60, 16);
            this.txtModifiche.Text = "0";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(6, 52);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(110, 16);
            this.label7.Text = "Cancellazioni:";
            // 
            // txtCancellazioni
            // 
            this.txtCancellazioni.Location = new System.Drawing.Point(120, 52);
            this.txtCancellazioni.Name = "txtCancellazioni";
            this.txtCancellazioni.Size = new System.Drawing.Size(60, 16);
            this.txtCancellazioni.Text = "0";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.txtInserimentiOnline);
            this.panel6.Controls.Add(this.label10);
            this.panel6.Controls.Add(this.txtModificheOnline);
            this.panel6.Controls.Add(this.label11);
            this.panel6.Controls.Add(this.txtCancellazioniOnline);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Name = "panel6";
            this.panel6.TabIndex = 5;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(6, 8);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(110, 16);
            this.label9.Text = "Inserimenti:";
            // 
            // txtInserimentiOnline
            // 
            this.txtInserimentiOnline.Location = new System.Drawing.Point(120, 8);
            this.txtInserimentiOnline.Name = "txtInserimentiOnline";
            this.txtInserimentiOnline.Size = new System.Drawing.Size(60, 16);
            this.txtInserimentiOnline.Text = "0";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(6, 30);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(110, 16);
            this.label10.Text = "Modifiche:";
            // 
            // txtModificheOnline
            // 
            this.txtModificheOnline.Location = new System.Drawing.Point(120, 30);
            this.txtModificheOnline.Name = "txtModificheOnline";
            this.txtModificheOnline.Size = new System.Drawing.Size(60, 16);
            this.txtModificheOnline.Text = "0";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(6, 52);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(110, 16);
            this.label11.Text = "Cancellazioni:";
            // 
            // txtCancellazioniOnline
            // 
            this.txtCancellazioniOnline.Location = new System.Drawing.Point(120, 52);
            this.txtCancellazioniOnline.Name = "txtCancellazioniOnline";
            this.txtCancellazioniOnline.Size = new System.Drawing.Size(60, 16);
            this.txtCancellazioniOnline.Text = "0";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtArea);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Name = "panel2";
            this.panel2.TabIndex = 2;
            // 
            // txtArea
            // 
            this.txtArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtArea.Multiline = true;
            this.txtArea.Name = "txtArea";
            this.txtArea.ReadOnly = true;
            this.txtArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtArea.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressBar,
            this.toolStripStatusLabel1,
            this.toolStripInseriti,
            this.lblTotIns,
            this.toolStripModificati,
            this.lblTotMod,
            this.toolStripCancellati,
            this.lblTotCanc});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.TabIndex = 3;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 16);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Text = "Totali:";
            // 
            // toolStripInseriti
            // 
            this.toolStripInseriti.Name = "toolStripInseriti";
            this.toolStripInseriti.Text = "Inseriti";
            // 
            // lblTotIns
            // 
            this.lblTotIns.Name = "lblTotIns";
            this.lblTotIns.Text = "0";
            // 
            // toolStripModificati
            // 
            this.toolStripModificati.Name = "toolStripModificati";
            this.toolStripModificati.Text = "Modificati";
            // 
            // lblTotMod
            // 
            this.lblTotMod.Name = "lblTotMod";
            this.lblTotMod.Text = "0";
            // 
            // toolStripCancellati
            // 
            this.toolStripCancellati.Name = "toolStripCancellati";
            this.toolStripCancellati.Text = "Cancellati";
            // 
            // lblTotCanc
            // 
            this.lblTotCanc.Name = "lblTotCanc";
            this.lblTotCanc.Text = "0";
            // 
            // timerSync
            // 
            this.timerSync.Interval = 1000;
            // 
            // timerNotify
            // 
            this.timerNotify.Interval = 200;
            // 
            // bgWorker
            // 
            this.bgWorker.WorkerReportsProgress = true;
            this.bgWorker.WorkerSupportsCancellation = true;
            // 
            // bgWorkerContatti
            // 
            this.bgWorkerContatti.WorkerReportsProgress = true;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "Google Calendar Sync";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuMostra,
            this.toolStripMenuChiudi});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // toolStripMenuMostra
            // 
            this.toolStripMenuMostra.Name = "toolStripMenuMostra";
            this.toolStripMenuMostra.Text = "Mostra";
            this.toolStripMenuMostra.Click += new System.EventHandler(this.toolStripMenuMostra_Click);
            // 
            // toolStripMenuChiudi
            // 
            this.toolStripMenuChiudi.Name = "toolStripMenuChiudi";
            this.toolStripMenuChiudi.Text = "Chiudi";
            this.toolStripMenuChiudi.Click += new System.EventHandler(this.toolStripMenuChiudi_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // dataSetConfig1
            // 
            this.dataSetConfig1.DataSetName = "DataSetConfig";
            // 
            // dataSetConfigLocale1
            // 
            this.dataSetConfigLocale1.DataSetName = "DataSetConfigLocale";
            // 
            // dataSetConfigQuaderno1
            // 
            this.dataSetConfigQuaderno1.DataSetName = "DataSetConfigQuaderno";
            // 
            // dataSetUser1
            // 
            this.dataSetUser1.DataSetName = "DataSetUser";
            // 
            // dataSetDati1
            // 
            this.dataSetDati1.DataSetName = "DataSetDati";
            // 
            // dataSetLog1
            // 
            this.dataSetLog1.DataSetName = "DataSetLog";
            // 
            // FormSync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormSync";
            this.Size = new System.Drawing.Size(700, 450);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Google Calendar Sync";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSync_FormClosed);
            this.Load += new System.EventHandler(this.FormSync_Load);
            this.Resize += new System.EventHandler(this.FormSync_Resize);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetUser1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetDati1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLog1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
