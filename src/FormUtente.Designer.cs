namespace AgendaSync
{
    partial class FormUtente
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUtente));
            this.label1 = new System.Windows.Forms.Label();
            this.txtGmail = new System.Windows.Forms.TextBox();
            this.utentiBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetConfig = new AgendaSync.DataSetConfig();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkTelefono = new System.Windows.Forms.CheckBox();
            this.chkIniziali = new System.Windows.Forms.CheckBox();
            this.cmbStudio = new System.Windows.Forms.ComboBox();
            this.dataSetConfigQuaderno1 = new AgendaSync.DataSetConfigQuaderno();
            this.cmbMedico = new System.Windows.Forms.ComboBox();
            this.btnChiudi = new System.Windows.Forms.Button();
            this.btnSalva = new System.Windows.Forms.Button();
            this.chkAttivo = new System.Windows.Forms.CheckBox();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.btnAggiornaCal = new System.Windows.Forms.Button();
            this.btnCancellaCal = new System.Windows.Forms.Button();
            this.btnNuovoCal = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnNuovoGruppo = new System.Windows.Forms.Button();
            this.btnCancellaGruppo = new System.Windows.Forms.Button();
            this.btnAggiornaGruppi = new System.Windows.Forms.Button();
            this.cmbCalendari = new System.Windows.Forms.ComboBox();
            this.calendariBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelTopAppuntamenti = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panelTopContatti = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.chkEsporta = new System.Windows.Forms.CheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.cmbGruppi = new System.Windows.Forms.ComboBox();
            this.bindingSourceGruppi = new System.Windows.Forms.BindingSource(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.chkFornitori = new System.Windows.Forms.CheckBox();
            this.chkRubrica = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.chkPazienti = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calendariBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelTopAppuntamenti.SuspendLayout();
            this.panelTopContatti.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceGruppi)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(126, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Email / Account";
            // 
            // txtGmail
            // 
            this.txtGmail.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.utentiBindingSource, "email", true));
            this.txtGmail.Location = new System.Drawing.Point(15, 30);
            this.txtGmail.Name = "txtGmail";
            this.txtGmail.Size = new System.Drawing.Size(477, 20);
            this.txtGmail.TabIndex = 1;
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
            this.imageList1.Images.SetKeyName(1, "icons8-delete-48.png");
            this.imageList1.Images.SetKeyName(2, "icons8-close-window-48.png");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Calendario di google";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(98, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Medico selezionato";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 92);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(93, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Studio selezionato";
            // 
            // chkTelefono
            // 
            this.chkTelefono.AutoSize = true;
            this.chkTelefono.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "telefono", true));
            this.chkTelefono.Location = new System.Drawing.Point(251, 88);
            this.chkTelefono.Name = "chkTelefono";
            this.chkTelefono.Size = new System.Drawing.Size(168, 17);
            this.chkTelefono.TabIndex = 8;
            this.chkTelefono.Text = "importa il telefono del paziente";
            this.chkTelefono.UseVisualStyleBackColor = true;
            // 
            // chkIniziali
            // 
            this.chkIniziali.AutoSize = true;
            this.chkIniziali.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "iniziali", true));
            this.chkIniziali.Location = new System.Drawing.Point(251, 111);
            this.chkIniziali.Name = "chkIniziali";
            this.chkIniziali.Size = new System.Drawing.Size(172, 17);
            this.chkIniziali.TabIndex = 9;
            this.chkIniziali.Text = "importa solo iniziali del paziente";
            this.chkIniziali.UseVisualStyleBackColor = true;
            // 
            // cmbStudio
            // 
            this.cmbStudio.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "studio", true));
            this.cmbStudio.DataSource = this.dataSetConfigQuaderno1;
            this.cmbStudio.DisplayMember = "AGENDASTUDI.db_agstdescr";
            this.cmbStudio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStudio.FormattingEnabled = true;
            this.cmbStudio.Location = new System.Drawing.Point(3, 108);
            this.cmbStudio.Name = "cmbStudio";
            this.cmbStudio.Size = new System.Drawing.Size(231, 21);
            this.cmbStudio.TabIndex = 10;
            this.cmbStudio.ValueMember = "db_code";
            this.cmbStudio.SelectedIndexChanged += new System.EventHandler(this.cmbStudio_SelectedIndexChanged);
            // 
            // dataSetConfigQuaderno1
            // 
            this.dataSetConfigQuaderno1.DataSetName = "DataSetConfigQuaderno";
            this.dataSetConfigQuaderno1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // cmbMedico
            // 
            this.cmbMedico.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "medico", true));
            this.cmbMedico.DataSource = this.dataSetConfigQuaderno1;
            this.cmbMedico.DisplayMember = "AGENDAMEDICI.db_agmedesc";
            this.cmbMedico.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMedico.FormattingEnabled = true;
            this.cmbMedico.Location = new System.Drawing.Point(3, 63);
            this.cmbMedico.Name = "cmbMedico";
            this.cmbMedico.Size = new System.Drawing.Size(231, 21);
            this.cmbMedico.TabIndex = 11;
            this.cmbMedico.ValueMember = "db_code";
            this.cmbMedico.SelectedIndexChanged += new System.EventHandler(this.cmbMedico_SelectedIndexChanged);
            // 
            // btnChiudi
            // 
            this.btnChiudi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChiudi.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnChiudi.ImageKey = "icons8-close-window-48.png";
            this.btnChiudi.ImageList = this.imageList1;
            this.btnChiudi.Location = new System.Drawing.Point(405, 350);
            this.btnChiudi.Name = "btnChiudi";
            this.btnChiudi.Size = new System.Drawing.Size(88, 42);
            this.btnChiudi.TabIndex = 4;
            this.btnChiudi.Text = "Annulla";
            this.btnChiudi.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnChiudi, "Annulla modifiche e chiudi");
            this.btnChiudi.UseVisualStyleBackColor = true;
            this.btnChiudi.Click += new System.EventHandler(this.btnChiudi_Click);
            // 
            // btnSalva
            // 
            this.btnSalva.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSalva.ImageKey = "icons8-save-all-48.png";
            this.btnSalva.ImageList = this.imageList1;
            this.btnSalva.Location = new System.Drawing.Point(311, 350);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new System.Drawing.Size(88, 42);
            this.btnSalva.TabIndex = 3;
            this.btnSalva.Text = "Salva";
            this.btnSalva.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnSalva, "Salva e chiudi");
            this.btnSalva.UseVisualStyleBackColor = true;
            this.btnSalva.Click += new System.EventHandler(this.btnSalva_Click);
            // 
            // chkAttivo
            // 
            this.chkAttivo.AutoSize = true;
            this.chkAttivo.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "attivo", true));
            this.chkAttivo.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.chkAttivo.Location = new System.Drawing.Point(178, 5);
            this.chkAttivo.Name = "chkAttivo";
            this.chkAttivo.Size = new System.Drawing.Size(132, 17);
            this.chkAttivo.TabIndex = 13;
            this.chkAttivo.Text = "sincronizzazione attiva";
            this.chkAttivo.UseVisualStyleBackColor = true;
            this.chkAttivo.CheckedChanged += new System.EventHandler(this.chkAttivo_CheckedChanged);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "icons8-delete-bin-24.png");
            this.imageList2.Images.SetKeyName(1, "icons8-google-web-search-24.png");
            this.imageList2.Images.SetKeyName(2, "icons8-sum-24.png");
            // 
            // btnAggiornaCal
            // 
            this.btnAggiornaCal.AutoSize = true;
            this.btnAggiornaCal.ImageKey = "icons8-google-web-search-24.png";
            this.btnAggiornaCal.ImageList = this.imageList2;
            this.btnAggiornaCal.Location = new System.Drawing.Point(276, 17);
            this.btnAggiornaCal.Name = "btnAggiornaCal";
            this.btnAggiornaCal.Size = new System.Drawing.Size(30, 30);
            this.btnAggiornaCal.TabIndex = 14;
            this.toolTip1.SetToolTip(this.btnAggiornaCal, "Recupera Lista Calendari su Google");
            this.btnAggiornaCal.UseVisualStyleBackColor = true;
            this.btnAggiornaCal.Click += new System.EventHandler(this.btnAggiornaCal_Click);
            // 
            // btnCancellaCal
            // 
            this.btnCancellaCal.AutoSize = true;
            this.btnCancellaCal.ImageKey = "icons8-delete-bin-24.png";
            this.btnCancellaCal.ImageList = this.imageList2;
            this.btnCancellaCal.Location = new System.Drawing.Point(312, 17);
            this.btnCancellaCal.Name = "btnCancellaCal";
            this.btnCancellaCal.Size = new System.Drawing.Size(30, 30);
            this.btnCancellaCal.TabIndex = 15;
            this.toolTip1.SetToolTip(this.btnCancellaCal, "Elimina calendario su Google");
            this.btnCancellaCal.UseVisualStyleBackColor = true;
            this.btnCancellaCal.Click += new System.EventHandler(this.btnCancellaCal_Click);
            // 
            // btnNuovoCal
            // 
            this.btnNuovoCal.AutoSize = true;
            this.btnNuovoCal.ImageKey = "icons8-sum-24.png";
            this.btnNuovoCal.ImageList = this.imageList2;
            this.btnNuovoCal.Location = new System.Drawing.Point(240, 17);
            this.btnNuovoCal.Name = "btnNuovoCal";
            this.btnNuovoCal.Size = new System.Drawing.Size(30, 30);
            this.btnNuovoCal.TabIndex = 16;
            this.toolTip1.SetToolTip(this.btnNuovoCal, "Crea nuovo calendario su Google");
            this.btnNuovoCal.UseVisualStyleBackColor = true;
            this.btnNuovoCal.Click += new System.EventHandler(this.btnNuovoCal_Click);
            // 
            // btnNuovoGruppo
            // 
            this.btnNuovoGruppo.AutoSize = true;
            this.btnNuovoGruppo.ImageKey = "icons8-sum-24.png";
            this.btnNuovoGruppo.ImageList = this.imageList2;
            this.btnNuovoGruppo.Location = new System.Drawing.Point(240, 14);
            this.btnNuovoGruppo.Name = "btnNuovoGruppo";
            this.btnNuovoGruppo.Size = new System.Drawing.Size(30, 30);
            this.btnNuovoGruppo.TabIndex = 21;
            this.toolTip1.SetToolTip(this.btnNuovoGruppo, "Crea nuovo gruppo di contatti su Google");
            this.btnNuovoGruppo.UseVisualStyleBackColor = true;
            this.btnNuovoGruppo.Click += new System.EventHandler(this.btnNuovoGruppo_Click);
            // 
            // btnCancellaGruppo
            // 
            this.btnCancellaGruppo.AutoSize = true;
            this.btnCancellaGruppo.ImageKey = "icons8-delete-bin-24.png";
            this.btnCancellaGruppo.ImageList = this.imageList2;
            this.btnCancellaGruppo.Location = new System.Drawing.Point(312, 14);
            this.btnCancellaGruppo.Name = "btnCancellaGruppo";
            this.btnCancellaGruppo.Size = new System.Drawing.Size(30, 30);
            this.btnCancellaGruppo.TabIndex = 20;
            this.toolTip1.SetToolTip(this.btnCancellaGruppo, "Elimina gruppo di contatti su Google");
            this.btnCancellaGruppo.UseVisualStyleBackColor = true;
            this.btnCancellaGruppo.Click += new System.EventHandler(this.btnCancellaGruppo_Click);
            // 
            // btnAggiornaGruppi
            // 
            this.btnAggiornaGruppi.AutoSize = true;
            this.btnAggiornaGruppi.ImageKey = "icons8-google-web-search-24.png";
            this.btnAggiornaGruppi.ImageList = this.imageList2;
            this.btnAggiornaGruppi.Location = new System.Drawing.Point(276, 14);
            this.btnAggiornaGruppi.Name = "btnAggiornaGruppi";
            this.btnAggiornaGruppi.Size = new System.Drawing.Size(30, 30);
            this.btnAggiornaGruppi.TabIndex = 19;
            this.toolTip1.SetToolTip(this.btnAggiornaGruppi, "Recupera Lista Gruppi di contatti su Google");
            this.btnAggiornaGruppi.UseVisualStyleBackColor = true;
            this.btnAggiornaGruppi.Click += new System.EventHandler(this.btnAggiornaGruppi_Click);
            // 
            // cmbCalendari
            // 
            this.cmbCalendari.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "idcalendario", true));
            this.cmbCalendari.DataSource = this.calendariBindingSource;
            this.cmbCalendari.DisplayMember = "Titolo";
            this.cmbCalendari.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCalendari.FormattingEnabled = true;
            this.cmbCalendari.Location = new System.Drawing.Point(3, 20);
            this.cmbCalendari.Name = "cmbCalendari";
            this.cmbCalendari.Size = new System.Drawing.Size(231, 21);
            this.cmbCalendari.TabIndex = 18;
            this.cmbCalendari.ValueMember = "Id";
            // 
            // calendariBindingSource
            // 
            this.calendariBindingSource.DataMember = "Calendari";
            this.calendariBindingSource.DataSource = this.dataSetConfigQuaderno1;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.cmbCalendari);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.btnNuovoCal);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.btnCancellaCal);
            this.panel1.Controls.Add(this.chkTelefono);
            this.panel1.Controls.Add(this.btnAggiornaCal);
            this.panel1.Controls.Add(this.chkIniziali);
            this.panel1.Controls.Add(this.cmbStudio);
            this.panel1.Controls.Add(this.cmbMedico);
            this.panel1.Location = new System.Drawing.Point(12, 86);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 139);
            this.panel1.TabIndex = 19;
            // 
            // panelTopAppuntamenti
            // 
            this.panelTopAppuntamenti.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelTopAppuntamenti.Controls.Add(this.label5);
            this.panelTopAppuntamenti.Controls.Add(this.chkAttivo);
            this.panelTopAppuntamenti.Location = new System.Drawing.Point(12, 62);
            this.panelTopAppuntamenti.Name = "panelTopAppuntamenti";
            this.panelTopAppuntamenti.Size = new System.Drawing.Size(480, 24);
            this.panelTopAppuntamenti.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label5.Location = new System.Drawing.Point(6, 2);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(166, 19);
            this.label5.TabIndex = 0;
            this.label5.Text = "Gestione Appuntamenti";
            // 
            // panelTopContatti
            // 
            this.panelTopContatti.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelTopContatti.Controls.Add(this.label6);
            this.panelTopContatti.Controls.Add(this.chkEsporta);
            this.panelTopContatti.Location = new System.Drawing.Point(12, 233);
            this.panelTopContatti.Name = "panelTopContatti";
            this.panelTopContatti.Size = new System.Drawing.Size(480, 24);
            this.panelTopContatti.TabIndex = 21;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label6.Location = new System.Drawing.Point(6, 2);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(124, 19);
            this.label6.TabIndex = 0;
            this.label6.Text = "Gestione Contatti";
            // 
            // chkEsporta
            // 
            this.chkEsporta.AutoSize = true;
            this.chkEsporta.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esporta", true));
            this.chkEsporta.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.chkEsporta.Location = new System.Drawing.Point(136, 5);
            this.chkEsporta.Name = "chkEsporta";
            this.chkEsporta.Size = new System.Drawing.Size(115, 17);
            this.chkEsporta.TabIndex = 19;
            this.chkEsporta.Text = "esportazione attiva";
            this.chkEsporta.UseVisualStyleBackColor = true;
            this.chkEsporta.CheckedChanged += new System.EventHandler(this.chkEsporta_CheckedChanged);
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.btnNuovoGruppo);
            this.panel4.Controls.Add(this.btnCancellaGruppo);
            this.panel4.Controls.Add(this.cmbGruppi);
            this.panel4.Controls.Add(this.btnAggiornaGruppi);
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.chkFornitori);
            this.panel4.Controls.Add(this.chkRubrica);
            this.panel4.Controls.Add(this.label7);
            this.panel4.Controls.Add(this.chkPazienti);
            this.panel4.Location = new System.Drawing.Point(12, 257);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(480, 83);
            this.panel4.TabIndex = 22;
            // 
            // cmbGruppi
            // 
            this.cmbGruppi.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "idgruppo", true));
            this.cmbGruppi.DataSource = this.bindingSourceGruppi;
            this.cmbGruppi.DisplayMember = "Titolo";
            this.cmbGruppi.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGruppi.FormattingEnabled = true;
            this.cmbGruppi.Location = new System.Drawing.Point(3, 20);
            this.cmbGruppi.Name = "cmbGruppi";
            this.cmbGruppi.Size = new System.Drawing.Size(231, 21);
            this.cmbGruppi.TabIndex = 19;
            this.cmbGruppi.ValueMember = "Id";
            // 
            // bindingSourceGruppi
            // 
            this.bindingSourceGruppi.DataMember = "Gruppi";
            this.bindingSourceGruppi.DataSource = this.dataSetConfigQuaderno1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 4);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 13);
            this.label8.TabIndex = 23;
            this.label8.Text = "Etichette Gruppi";
            // 
            // chkFornitori
            // 
            this.chkFornitori.AutoSize = true;
            this.chkFornitori.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "espfornitori", true));
            this.chkFornitori.Location = new System.Drawing.Point(231, 57);
            this.chkFornitori.Name = "chkFornitori";
            this.chkFornitori.Size = new System.Drawing.Size(63, 17);
            this.chkFornitori.TabIndex = 22;
            this.chkFornitori.Text = "Fornitori";
            this.chkFornitori.UseVisualStyleBackColor = true;
            // 
            // chkRubrica
            // 
            this.chkRubrica.AutoSize = true;
            this.chkRubrica.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esprubrica", true));
            this.chkRubrica.Location = new System.Drawing.Point(162, 57);
            this.chkRubrica.Name = "chkRubrica";
            this.chkRubrica.Size = new System.Drawing.Size(63, 17);
            this.chkRubrica.TabIndex = 21;
            this.chkRubrica.Text = "Rubrica";
            this.chkRubrica.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 57);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 13);
            this.label7.TabIndex = 20;
            this.label7.Text = "Esporto contatti:";
            // 
            // chkPazienti
            // 
            this.chkPazienti.AutoSize = true;
            this.chkPazienti.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esppazienti", true));
            this.chkPazienti.Location = new System.Drawing.Point(93, 57);
            this.chkPazienti.Name = "chkPazienti";
            this.chkPazienti.Size = new System.Drawing.Size(63, 17);
            this.chkPazienti.TabIndex = 19;
            this.chkPazienti.Text = "Pazienti";
            this.chkPazienti.UseVisualStyleBackColor = true;
            // 
            // FormUtente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnChiudi;
            this.ClientSize = new System.Drawing.Size(505, 404);
            this.ControlBox = false;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panelTopContatti);
            this.Controls.Add(this.panelTopAppuntamenti);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnChiudi);
            this.Controls.Add(this.btnSalva);
            this.Controls.Add(this.txtGmail);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormUtente";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gestione Account";
            this.Load += new System.EventHandler(this.FormUtente_Load);
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calendariBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelTopAppuntamenti.ResumeLayout(false);
            this.panelTopAppuntamenti.PerformLayout();
            this.panelTopContatti.ResumeLayout(false);
            this.panelTopContatti.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceGruppi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtGmail;
        private System.Windows.Forms.Button btnSalva;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnChiudi;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkTelefono;
        private System.Windows.Forms.CheckBox chkIniziali;
        private System.Windows.Forms.ComboBox cmbStudio;
        private System.Windows.Forms.ComboBox cmbMedico;
        private DataSetConfig dataSetConfig;
        private System.Windows.Forms.BindingSource utentiBindingSource;
        private DataSetConfigQuaderno dataSetConfigQuaderno1;
        private System.Windows.Forms.CheckBox chkAttivo;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.Button btnAggiornaCal;
        private System.Windows.Forms.Button btnCancellaCal;
        private System.Windows.Forms.Button btnNuovoCal;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox cmbCalendari;
        private System.Windows.Forms.BindingSource calendariBindingSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelTopAppuntamenti;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panelTopContatti;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.CheckBox chkEsporta;
        private System.Windows.Forms.CheckBox chkFornitori;
        private System.Windows.Forms.CheckBox chkRubrica;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkPazienti;
        private System.Windows.Forms.BindingSource bindingSourceGruppi;
        private System.Windows.Forms.ComboBox cmbGruppi;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnNuovoGruppo;
        private System.Windows.Forms.Button btnCancellaGruppo;
        private System.Windows.Forms.Button btnAggiornaGruppi;
    }
}
