using System.Windows.Forms;

namespace AgendaSync.Reports
{
    /// <summary>
    /// Elenco delle operazioni registrate nell'ultima sincronizzazione (tabella LogSincro).
    /// </summary>
    public partial class FormReport : Form
    {
        public FormReport(DataSetLog dataSetLog)
        {
            InitializeComponent();
            logSincroBindingSource.DataSource = dataSetLog;
        }
    }
}
