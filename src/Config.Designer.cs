namespace AgendaSync
{
    partial class Config
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Config));
            this.groupBoxAppunta = new System.Windows.Forms.GroupBox();
            this.btnVecchiaVers = new System.Windows.Forms.Button();
            this.btnAutoCompila = new System.Windows.Forms.Button();
            this.btnElimina = new System.Windows.Forms.Button();
            this.btnDuplica = new System.Windows.Forms.Button();
            this.btnModifica = new System.Windows.Forms.Button();
            this.btnNuovo = new System.Windows.Forms.Button();
            this.utentiDataGridView = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCalendario = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMedico = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.mediciBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetConfigQuaderno1 = new AgendaSync.DataSetConfigQuaderno();
            this.colStudio = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.studiBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.colAttivo = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colGruppo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPazienti = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colRubrica = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colFornitori = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEsporta = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.utentiBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetConfig = new AgendaSync.DataSetConfig();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.numPassaggiCal = new System.Windows.Forms.NumericUpDown();
            this.impostazioniBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.chkRidotto = new System.Windows.Forms.CheckBox();
            this.chkMinimizza = new System.Windows.Forms.CheckBox();
            this.chkAutoSincro = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSecondi = new System.Windows.Forms.TextBox();
            this.lblSecondiSincro = new System.Windows.Forms.Label();
            this.btnPercorso = new System.Windows.Forms.Button();
            this.txtPercorso = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnChiudi = new System.Windows.Forms.Button();
            this.btnSalva = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.rBtnAppuntamenti = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rBtnContatti = new System.Windows.Forms.RadioButton();
            this.dataSetConfigLocale1 = new AgendaSync.DataSetConfigLocale();
            this.groupBoxAppunta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.utentiDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mediciBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.studiBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPassaggiCal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.impostazioniBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxAppunta
            // 
            this.groupBoxAppunta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxAppunta.Controls.Add(this.btnVecchiaVers);
            this.groupBoxAppunta.Controls.Add(this.btnAutoCompila);
            this.groupBoxAppunta.Controls.Add(this.btnElimina);
            this.groupBoxAppunta.Controls.Add(this.btnDuplica);
            this.groupBoxAppunta.Controls.Add(this.btnModifica);
            this.groupBoxAppunta.Controls.Add(this.btnNuovo);
            this.groupBoxAppunta.Controls.Add(this.utentiDataGridView);
            this.groupBoxAppunta.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxAppunta.Location = new System.Drawing.Point(12, 35);
            this.groupBoxAppunta.Name = "groupBoxAppunta";
            this.groupBoxAppunta.Size = new System.Drawing.Size(612, 248);
            this.groupBoxAppunta.TabIndex = 0;
            this.groupBoxAppunta.TabStop = false;
            this.groupBoxAppunta.Text = "Account";
            // 
            // btnVecchiaVers
            // 
            this.btnVecchiaVers.FlatAppearance.BorderSize = 0;
            this.btnVecchiaVers.Image = global::AgendaSync.Properties.Resources.icons8_user_folder_30;
            this.btnVecchiaVers.Location = new System.Drawing.Point(54, 198);
            this.btnVecchiaVers.Name = "btnVecchiaVers";
            this.btnVecchiaVers.Size = new System.Drawing.Size(42, 44);
            this.btnVecchiaVers.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnVecchiaVers, "Importa le configurazioni dalla vecchia versione");
            this.btnVecchiaVers.UseVisualStyleBackColor = true;
            this.btnVecchiaVers.Click += new System.EventHandler(this.btnVecchiaVers_Click);
            // 
            // btnAutoCompila
            // 
            this.btnAutoCompila.FlatAppearance.BorderSize = 0;
            this.btnAutoCompila.Image = global::AgendaSync.Properties.Resources.icons8_people_30;
            this.btnAutoCompila.Location = new System.Drawing.Point(6, 198);
            this.btnAutoCompila.Name = "btnAutoCompila";
            this.btnAutoCompila.Size = new System.Drawing.Size(42, 44);
            this.btnAutoCompila.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnAutoCompila, "Importa i dottori attivi in Agenda");
            this.btnAutoCompila.UseVisualStyleBackColor = true;
            this.btnAutoCompila.Click += new System.EventHandler(this.btnAutoCompila_Click);
            // 
            // btnElimina
            // 
            this.btnElimina.FlatAppearance.BorderSize = 0;
            this.btnElimina.Image = global::AgendaSync.Properties.Resources.icons8_trash_can_30;
            this.btnElimina.Location = new System.Drawing.Point(564, 198);
            this.btnElimina.Name = "btnElimina";
            this.btnElimina.Size = new System.Drawing.Size(42, 44);
            this.btnElimina.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnElimina, "Elimina Account");
            this.btnElimina.UseVisualStyleBackColor = true;
            this.btnElimina.Click += new System.EventHandler(this.btnElimina_Click);
            // 
            // btnDuplica
            // 
            this.btnDuplica.FlatAppearance.BorderSize = 0;
            this.btnDuplica.Image = global::AgendaSync.Properties.Resources.icons8_copy_30;
            this.btnDuplica.Location = new System.Drawing.Point(516, 198);
            this.btnDuplica.Name = "btnDuplica";
            this.btnDuplica.Size = new System.Drawing.Size(42, 44);
            this.btnDuplica.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnDuplica, "Duplica Account");
            this.btnDuplica.UseVisualStyleBackColor = true;
            this.btnDuplica.Click += new System.EventHandler(this.btnDuplica_Click);
            // 
            // btnModifica
            // 
            this.btnModifica.FlatAppearance.BorderSize = 0;
            this.btnModifica.Image = global::AgendaSync.Properties.Resources.icons8_edit_30;
            this.btnModifica.Location = new System.Drawing.Point(468, 198);
            this.btnModifica.Name = "btnModifica";
            this.btnModifica.Size = new System.Drawing.Size(42, 44);
            this.btnModifica.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnModifica, "Modifica Account");
            this.btnModifica.UseVisualStyleBackColor = true;
            this.btnModifica.Click += new System.EventHandler(this.btnModifica_Click);
            // 
            // btnNuovo
            // 
            this.btnNuovo.FlatAppearance.BorderSize = 0;
            this.btnNuovo.Image = global::AgendaSync.Properties.Resources.icons8_file_30;
            this.btnNuovo.Location = new System.Drawing.Point(420, 198);
            this.btnNuovo.Name = "btnNuovo";
            this.btnNuovo.Size = new System.Drawing.Size(42, 44);
            this.btnNuovo.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnNuovo, "Nuovo Account");
            this.btnNuovo.UseVisualStyleBackColor = true;
            this.btnNuovo.Click += new System.EventHandler(this.btnNuovo_Click);
            // 
            // utentiDataGridView
            // 
            this.utentiDataGridView.AllowUserToAddRows = false;
            this.utentiDataGridView.AllowUserToDeleteRows = false;
            this.utentiDataGridView.AllowUserToResizeRows = false;
            this.utentiDataGridView.AutoGenerateColumns = false;
            this.utentiDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.utentiDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.utentiDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.utentiDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.colCalendario,
            this.colMedico,
            this.colStudio,
            this.colAttivo,
            this.colGruppo,
            this.colPazienti,
            this.colRubrica,
            this.colFornitori,
            this.colEsporta});
            this.utentiDataGridView.DataSource = this.utentiBindingSource;
            this.utentiDataGridView.Dock = System.Windows.Forms.DockStyle.Top;
            this.utentiDataGridView.Location = new System.Drawing.Point(3, 17);
            this.utentiDataGridView.MultiSelect = false;
            this.utentiDataGridView.Name = "utentiDataGridView";
            this.utentiDataGridView.RowHeadersVisible = false;
            this.utentiDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.utentiDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.utentiDataGridView.Size = new System.Drawing.Size(606, 175);
            this.utentiDataGridView.TabIndex = 0;
            this.utentiDataGridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.utentiDataGridView_CellMouseDoubleClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "email";
            this.dataGridViewTextBoxColumn1.HeaderText = "email";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // colCalendario
            // 
            this.colCalendario.DataPropertyName = "calendario";
            this.colCalendario.HeaderText = "calendario";
            this.colCalendario.Name = "colCalendario";
            this.colCalendario.ReadOnly = true;
            // 
            // colMedico
            // 
            this.colMedico.DataPropertyName = "medico";
            this.colMedico.DataSource = this.mediciBindingSource;
            this.colMedico.DisplayMember = "db_agmedesc";
            this.colMedico.HeaderText = "medico";
            this.colMedico.Name = "colMedico";
            this.colMedico.ReadOnly = true;
            this.colMedico.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colMedico.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colMedico.ValueMember = "db_code";
            // 
            // mediciBindingSource
            // 
            this.mediciBindingSource.DataMember = "AGENDAMEDICI";
            this.mediciBindingSource.DataSource = this.dataSetConfigQuaderno1;
            // 
            // dataSetConfigQuaderno1
            // 
            this.dataSetConfigQuaderno1.DataSetName = "DataSetConfigQuaderno";
            this.dataSetConfigQuaderno1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // colStudio
            // 
            this.colStudio.DataPropertyName = "studio";
            this.colStudio.DataSource = this.studiBindingSource;
            this.colStudio.DisplayMember = "db_agstdescr";
            this.colStudio.HeaderText = "studio";
            this.colStudio.Name = "colStudio";
            this.colStudio.ReadOnly = true;
            this.colStudio.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colStudio.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colStudio.ValueMember = "db_code";
            // 
            // studiBindingSource
            // 
            this.studiBindingSource.DataMember = "AGENDASTUDI";
            this.studiBindingSource.DataSource = this.dataSetConfigQuaderno1;
            // 
            // colAttivo
            // 
            this.colAttivo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colAttivo.DataPropertyName = "attivo";
            this.colAttivo.HeaderText = "attivo";
            this.colAttivo.Name = "colAttivo";
            this.colAttivo.Width = 50;
            // 
            // colGruppo
            // 
            this.colGruppo.DataPropertyName = "gruppo";
            this.colGruppo.HeaderText = "gruppo";
            this.colGruppo.Name = "colGruppo";
            this.colGruppo.ReadOnly = true;
            this.colGruppo.Visible = false;
            // 
            // colPazienti
            // 
            this.colPazienti.DataPropertyName = "esppazienti";
            this.colPazienti.HeaderText = "pazienti";
            this.colPazienti.Name = "colPazienti";
            this.colPazienti.ReadOnly = true;
            this.colPazienti.Visible = false;
            // 
            // colRubrica
            // 
            this.colRubrica.DataPropertyName = "esprubrica";
            this.colRubrica.HeaderText = "rubrica";
            this.colRubrica.Name = "colRubrica";
            this.colRubrica.ReadOnly = true;
            this.colRubrica.Visible = false;
            // 
            // colFornitori
            // 
            this.colFornitori.DataPropertyName = "espfornitori";
            this.colFornitori.HeaderText = "fornitori";
            this.colFornitori.Name = "colFornitori";
            this.colFornitori.ReadOnly = true;
            this.colFornitori.Visible = false;
            // 
            // colEsporta
            // 
            this.colEsporta.DataPropertyName = "esporta";
            this.colEsporta.HeaderText = "esporta";
            this.colEsporta.Name = "colEsporta";
            this.colEsporta.Visible = false;
            // 
            // utentiBindingSource
            // 
            this.utentiBindingSource.DataMember = "Utenti";
            this.utentiBindingSource.DataSource = this.dataSetConfig;
            // 
            // dataSetConfig
            // 
            this.dataSetConfig.DataSetName = "DataSetConfig";
            this.dataSetConfig.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icons8-save-all-48.png");
            this.imageList1.Images.SetKeyName(1, "icons8-close-window-48.png");
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.numPassaggiCal);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.chkRidotto);
            this.groupBox2.Controls.Add(this.chkMinimizza);
            this.groupBox2.Controls.Add(this.chkAutoSincro);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtSecondi);
            this.groupBox2.Controls.Add(this.lblSecondiSincro);
            this.groupBox2.Controls.Add(this.btnPercorso);
            this.groupBox2.Controls.Add(this.txtPercorso);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(12, 289);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(612, 170);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Generale";
            // 
            // numPassaggiCal
            // 
            this.numPassaggiCal.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.impostazioniBindingSource, "ciclicalendar", true));
            this.numPassaggiCal.Location = new System.Drawing.Point(216, 87);
            this.numPassaggiCal.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numPassaggiCal.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPassaggiCal.Name = "numPassaggiCal";
            this.numPassaggiCal.Size = new System.Drawing.Size(40, 21);
            this.numPassaggiCal.TabIndex = 12;
            this.numPassaggiCal.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // impostazioniBindingSource
            // 
            this.impostazioniBindingSource.DataMember = "Impostazioni";
            this.impostazioniBindingSource.DataSource = this.dataSetConfig;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(197, 15);
            this.label2.TabIndex = 11;
            this.label2.Text = "Leggi su calendar ogni N passaggi";
            // 
            // chkRidotto
            // 
            this.chkRidotto.AutoSize = true;
            this.chkRidotto.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.impostazioniBindingSource, "ridotto", true));
            this.chkRidotto.Location = new System.Drawing.Point(379, 141);
            this.chkRidotto.Name = "chkRidotto";
            this.chkRidotto.Size = new System.Drawing.Size(194, 19);
            this.chkRidotto.TabIndex = 10;
            this.chkRidotto.Text = "finestra in modalità compressa";
            this.chkRidotto.UseVisualStyleBackColor = true;
            // 
            // chkMinimizza
            // 
            this.chkMinimizza.AutoSize = true;
            this.chkMinimizza.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.impostazioniBindingSource, "minimizza", true));
            this.chkMinimizza.Location = new System.Drawing.Point(204, 141);
            this.chkMinimizza.Name = "chkMinimizza";
            this.chkMinimizza.Size = new System.Drawing.Size(139, 19);
            this.chkMinimizza.TabIndex = 9;
            this.chkMinimizza.Text = "minimizza la finestra";
            this.chkMinimizza.UseVisualStyleBackColor = true;
            // 
            // chkAutoSincro
            // 
            this.chkAutoSincro.AutoSize = true;
            this.chkAutoSincro.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.impostazioniBindingSource, "autostart", true));
            this.chkAutoSincro.Location = new System.Drawing.Point(9, 141);
            this.chkAutoSincro.Name = "chkAutoSincro";
            this.chkAutoSincro.Size = new System.Drawing.Size(167, 19);
            this.chkAutoSincro.TabIndex = 8;
            this.chkAutoSincro.Text = "lancia la sincronizzazione";
            this.chkAutoSincro.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(165, 15);
            this.label3.TabIndex = 5;
            this.label3.Text = "All\'avvio del programma:";
            // 
            // txtSecondi
            // 
            this.txtSecondi.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.impostazioniBindingSource, "secondi", true));
            this.txtSecondi.Location = new System.Drawing.Point(216, 60);
            this.txtSecondi.Name = "txtSecondi";
            this.txtSecondi.Size = new System.Drawing.Size(40, 21);
            this.txtSecondi.TabIndex = 4;
            // 
            // lblSecondiSincro
            // 
            this.lblSecondiSincro.AutoSize = true;
            this.lblSecondiSincro.Location = new System.Drawing.Point(6, 60);
            this.lblSecondiSincro.Name = "lblSecondiSincro";
            this.lblSecondiSincro.Size = new System.Drawing.Size(204, 15);
            this.lblSecondiSincro.TabIndex = 3;
            this.lblSecondiSincro.Text = "Ciclo di sincronizzazione in secondi:";
            // 
            // btnPercorso
            // 
            this.btnPercorso.Location = new System.Drawing.Point(579, 29);
            this.btnPercorso.Name = "btnPercorso";
            this.btnPercorso.Size = new System.Drawing.Size(24, 23);
            this.btnPercorso.TabIndex = 2;
            this.btnPercorso.Text = "...";
            this.toolTip1.SetToolTip(this.btnPercorso, " Seleziona la cartella di Quaderno Elettronico");
            this.btnPercorso.UseVisualStyleBackColor = true;
            this.btnPercorso.Click += new System.EventHandler(this.btnPercorso_Click);
            // 
            // txtPercorso
            // 
            this.txtPercorso.Location = new System.Drawing.Point(216, 30);
            this.txtPercorso.Name = "txtPercorso";
            this.txtPercorso.Size = new System.Drawing.Size(357, 21);
            this.txtPercorso.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Percorso Quaderno Elettronico:";
            // 
            // btnChiudi
            // 
            this.btnChiudi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChiudi.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnChiudi.ImageKey = "icons8-close-window-48.png";
            this.btnChiudi.ImageList = this.imageList1;
            this.btnChiudi.Location = new System.Drawing.Point(539, 462);
            this.btnChiudi.Name = "btnChiudi";
            this.btnChiudi.Size = new System.Drawing.Size(88, 42);
            this.btnChiudi.TabIndex = 3;
            this.btnChiudi.Text = "Annulla";
            this.btnChiudi.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnChiudi, "Annulla modifiche e chiudi");
            this.btnChiudi.UseVisualStyleBackColor = true;
            this.btnChiudi.Click += new System.EventHandler(this.btnChiudi_Click);
            // 
            // btnSalva
            // 
            this.btnSalva.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalva.ImageKey = "icons8-save-all-48.png";
            this.btnSalva.ImageList = this.imageList1;
            this.btnSalva.Location = new System.Drawing.Point(445, 462);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new System.Drawing.Size(88, 42);
            this.btnSalva.TabIndex = 2;
            this.btnSalva.Text = "Salva";
            this.btnSalva.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnSalva, "Salva e chiudi");
            this.btnSalva.UseVisualStyleBackColor = true;
            this.btnSalva.Click += new System.EventHandler(this.btnSalva_Click);
            // 
            // rBtnAppuntamenti
            // 
            this.rBtnAppuntamenti.AutoSize = true;
            this.rBtnAppuntamenti.Checked = true;
            this.rBtnAppuntamenti.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rBtnAppuntamenti.ForeColor = System.Drawing.Color.RoyalBlue;
            this.rBtnAppuntamenti.Location = new System.Drawing.Point(14, 6);
            this.rBtnAppuntamenti.Name = "rBtnAppuntamenti";
            this.rBtnAppuntamenti.Size = new System.Drawing.Size(191, 23);
            this.rBtnAppuntamenti.TabIndex = 4;
            this.rBtnAppuntamenti.TabStop = true;
            this.rBtnAppuntamenti.Text = "Appuntamenti in Calendar";
            this.rBtnAppuntamenti.UseVisualStyleBackColor = true;
            this.rBtnAppuntamenti.CheckedChanged += new System.EventHandler(this.rBtnAppuntamenti_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rBtnContatti);
            this.panel1.Controls.Add(this.rBtnAppuntamenti);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(636, 35);
            this.panel1.TabIndex = 6;
            // 
            // rBtnContatti
            // 
            this.rBtnContatti.AutoSize = true;
            this.rBtnContatti.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rBtnContatti.ForeColor = System.Drawing.Color.OrangeRed;
            this.rBtnContatti.Location = new System.Drawing.Point(489, 6);
            this.rBtnContatti.Name = "rBtnContatti";
            this.rBtnContatti.Size = new System.Drawing.Size(135, 23);
            this.rBtnContatti.TabIndex = 5;
            this.rBtnContatti.TabStop = true;
            this.rBtnContatti.Text = "Contatti in Gmail";
            this.rBtnContatti.UseVisualStyleBackColor = true;
            this.rBtnContatti.CheckedChanged += new System.EventHandler(this.rBtnContatti_CheckedChanged);
            // 
            // dataSetConfigLocale1
            // 
            this.dataSetConfigLocale1.DataSetName = "DataSetConfigLocale";
            this.dataSetConfigLocale1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.CancelButton = this.btnChiudi;
            this.ClientSize = new System.Drawing.Size(636, 508);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnChiudi);
            this.Controls.Add(this.btnSalva);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBoxAppunta);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Config";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurazioni";
            this.Load += new System.EventHandler(this.Config_Load);
            this.groupBoxAppunta.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.utentiDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mediciBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.studiBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPassaggiCal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.impostazioniBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxAppunta;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.BindingSource utentiBindingSource;
        private DataSetConfig dataSetConfig;
        private System.Windows.Forms.DataGridView utentiDataGridView;
        private System.Windows.Forms.Button btnNuovo;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnDuplica;
        private System.Windows.Forms.Button btnModifica;
        private System.Windows.Forms.Button btnElimina;
        private System.Windows.Forms.Button btnSalva;
        private System.Windows.Forms.Button btnChiudi;
        private System.Windows.Forms.Button btnPercorso;
        private System.Windows.Forms.TextBox txtPercorso;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox txtSecondi;
        private System.Windows.Forms.Label lblSecondiSincro;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkRidotto;
        private System.Windows.Forms.CheckBox chkMinimizza;
        private System.Windows.Forms.CheckBox chkAutoSincro;
        private System.Windows.Forms.BindingSource impostazioniBindingSource;
        private DataSetConfigQuaderno dataSetConfigQuaderno1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnAutoCompila;
        private System.Windows.Forms.BindingSource mediciBindingSource;
        private System.Windows.Forms.BindingSource studiBindingSource;
        private System.Windows.Forms.Button btnVecchiaVers;
        private System.Windows.Forms.NumericUpDown numPassaggiCal;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCalendario;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMedico;
        private System.Windows.Forms.DataGridViewComboBoxColumn colStudio;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAttivo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGruppo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colPazienti;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colRubrica;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colFornitori;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEsporta;
        private DataSetConfigLocale dataSetConfigLocale1;
        private System.Windows.Forms.RadioButton rBtnAppuntamenti;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rBtnContatti;
    }
}
