namespace AgendaSync.Reports
{
    partial class FormReport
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

        #region Codice generato da Progettazione Windows Form

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.logSincroDataGridView = new System.Windows.Forms.DataGridView();
            this.logSincroBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.logSincroDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logSincroBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // logSincroBindingSource
            // 
            this.logSincroBindingSource.DataMember = "LogSincro";
            // 
            // logSincroDataGridView
            // 
            this.logSincroDataGridView.AllowUserToAddRows = false;
            this.logSincroDataGridView.AllowUserToDeleteRows = false;
            this.logSincroDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.logSincroDataGridView.DataSource = this.logSincroBindingSource;
            this.logSincroDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logSincroDataGridView.Name = "logSincroDataGridView";
            this.logSincroDataGridView.ReadOnly = true;
            this.logSincroDataGridView.TabIndex = 0;
            // 
            // FormReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.logSincroDataGridView);
            this.Name = "FormReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Risultati ultima sincronizzazione";
            ((System.ComponentModel.ISupportInitialize)(this.logSincroDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logSincroBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView logSincroDataGridView;
        private System.Windows.Forms.BindingSource logSincroBindingSource;
    }
}
