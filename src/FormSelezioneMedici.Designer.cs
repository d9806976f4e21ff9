namespace AgendaSync
{
    partial class FormSelezioneMedici
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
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
            this.aGENDAMEDICIDataGridView = new System.Windows.Forms.DataGridView();
            this.aGENDAMEDICIBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetConfigQuaderno = new AgendaSync.DataSetConfigQuaderno();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnTutti = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSalva = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Colore = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selezione = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.aGENDAMEDICIDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aGENDAMEDICIBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // aGENDAMEDICIDataGridView
            // 
            this.aGENDAMEDICIDataGridView.AllowUserToAddRows = false;
            this.aGENDAMEDICIDataGridView.AllowUserToDeleteRows = false;
            this.aGENDAMEDICIDataGridView.AllowUserToResizeRows = false;
            this.aGENDAMEDICIDataGridView.AutoGenerateColumns = false;
            this.aGENDAMEDICIDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.aGENDAMEDICIDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn2,
            this.Colore,
            this.selezione});
            this.aGENDAMEDICIDataGridView.DataSource = this.aGENDAMEDICIBindingSource;
            this.aGENDAMEDICIDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aGENDAMEDICIDataGridView.Location = new System.Drawing.Point(0, 0);
            this.aGENDAMEDICIDataGridView.Name = "aGENDAMEDICIDataGridView";
            this.aGENDAMEDICIDataGridView.RowHeadersVisible = false;
            this.aGENDAMEDICIDataGridView.Size = new System.Drawing.Size(582, 406);
            this.aGENDAMEDICIDataGridView.TabIndex = 1;
            this.aGENDAMEDICIDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.aGENDAMEDICIDataGridView_CellFormatting);
            // 
            // aGENDAMEDICIBindingSource
            // 
            this.aGENDAMEDICIBindingSource.DataMember = "AGENDAMEDICI";
            this.aGENDAMEDICIBindingSource.DataSource = this.dataSetConfigQuaderno;
            // 
            // dataSetConfigQuaderno
            // 
            this.dataSetConfigQuaderno.DataSetName = "DataSetConfigQuaderno";
            this.dataSetConfigQuaderno.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnTutti);
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.btnSalva);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 349);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(582, 57);
            this.panel1.TabIndex = 2;
            // 
            // btnTutti
            // 
            this.btnTutti.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTutti.Location = new System.Drawing.Point(12, 6);
            this.btnTutti.Name = "btnTutti";
            this.btnTutti.Size = new System.Drawing.Size(145, 39);
            this.btnTutti.TabIndex = 10;
            this.btnTutti.Tag = "";
            this.btnTutti.Text = "Seleziona/Deseleziona Tutti";
            this.btnTutti.UseVisualStyleBackColor = true;
            this.btnTutti.Click += new System.EventHandler(this.btnTutti_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnExit.Location = new System.Drawing.Point(273, 6);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(145, 39);
            this.btnExit.TabIndex = 9;
            this.btnExit.Tag = "";
            this.btnExit.Text = "ANNULLA";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSalva
            // 
            this.btnSalva.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSalva.Location = new System.Drawing.Point(424, 6);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new System.Drawing.Size(146, 39);
            this.btnSalva.TabIndex = 8;
            this.btnSalva.Tag = "";
            this.btnSalva.Text = "CONTINUA";
            this.btnSalva.UseVisualStyleBackColor = true;
            this.btnSalva.Click += new System.EventHandler(this.btnSalva_Click);
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "db_agmedesc";
            this.dataGridViewTextBoxColumn2.HeaderText = "Dottore";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // Colore
            // 
            this.Colore.DataPropertyName = "db_agmecolorargb";
            this.Colore.HeaderText = "Colore";
            this.Colore.Name = "Colore";
            this.Colore.ReadOnly = true;
            // 
            // selezione
            // 
            this.selezione.DataPropertyName = "selezione";
            this.selezione.HeaderText = "Seleziona";
            this.selezione.Name = "selezione";
            // 
            // FormSelezioneMedici
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 406);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.aGENDAMEDICIDataGridView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormSelezioneMedici";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Selezione Dottori da sincronizzare";
            ((System.ComponentModel.ISupportInitialize)(this.aGENDAMEDICIDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aGENDAMEDICIBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private DataSetConfigQuaderno dataSetConfigQuaderno;
        private System.Windows.Forms.BindingSource aGENDAMEDICIBindingSource;
        private System.Windows.Forms.DataGridView aGENDAMEDICIDataGridView;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnTutti;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnSalva;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Colore;
        private System.Windows.Forms.DataGridViewCheckBoxColumn selezione;
    }
}
