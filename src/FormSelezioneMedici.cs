/*
 * Lists the doctors of the caller's DataSetConfigQuaderno in a grid so the user can tick which
 * ones to include, and reports the choice through DialogResult. Because the form works on the
 * caller's dataset itself, ticks land in its AGENDAMEDICI rows' selezione field and stay there
 * after the dialog closes. The toggle button sets every row at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AgendaSync
{
    public partial class FormSelezioneMedici : Form
    {
        /// <summary>
        /// Changes only in btnTutti_Click, so ticks made by hand in the grid do not affect which
        /// way the next click goes.
        /// </summary>
        private Boolean selTutti;
        private string[] rgb;
        public FormSelezioneMedici(DataSetConfigQuaderno dataSetConfigQuaderno1)
        {
            InitializeComponent();
            selTutti = false;
            this.dataSetConfigQuaderno = dataSetConfigQuaderno1;
            // Rebinding is needed because InitializeComponent bound the source to the dataset it
            // created itself; DataMember stays "AGENDAMEDICI".
            this.aGENDAMEDICIBindingSource.DataSource = this.dataSetConfigQuaderno;
        }

        private void btnSalva_Click(object sender, EventArgs e)
        {
            // Nothing is written here; the selections already sit in the dataset rows.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnTutti_Click(object sender, EventArgs e)
        {
            if (!selTutti)
            {
                btnTutti.Enabled = false;
                selTutti = true;

                foreach (DataSetConfigQuaderno.AGENDAMEDICIRow rigaMedico in this.dataSetConfigQuaderno.AGENDAMEDICI)
                {
                    rigaMedico.selezione = true;
                }

                btnTutti.Enabled = true;
            }
            else
            {
                btnTutti.Enabled = false;
                selTutti = false;

                foreach (DataSetConfigQuaderno.AGENDAMEDICIRow rigaMedico in this.dataSetConfigQuaderno.AGENDAMEDICI)
                {
                    rigaMedico.selezione = false;
                }

                btnTutti.Enabled = true;
            }
        }

        private void aGENDAMEDICIDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == this.aGENDAMEDICIDataGridView.Columns["Colore"].Index && e.Value != null)
            {
                this.rgb = e.Value.ToString().Split(',');
                // Colore holds "R,G,B" as three integers from 0 to 255, e.g. "255,128,0" gives
                // orange; a doctor with no colour (null or empty) keeps the default look, and
                // non-numbers make Parse throw.
                if (this.rgb.Length != 3) return;
                e.CellStyle.BackColor = Color.FromArgb(Int32.Parse(this.rgb[0]), Int32.Parse(this.rgb[1]), Int32.Parse(this.rgb[2]));
                // Transparent text hides the digits, so the cell shows only the colour, even when
                // selected.
                e.CellStyle.SelectionForeColor = Color.Transparent;
                e.CellStyle.ForeColor = Color.Transparent;
            }
        }
    }
}
