using System;
using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// Shows and edits the Options: the orientation, the log, the temp folder and the output
    /// folder.
    /// </summary>
    public partial class frmOptions : Form
    {
        public frmOptions()
        {
            InitializeComponent();

            rdoHorizontal.Checked = (Options.SelectedOrientation == Options.Orientation.Horizontal);
            rdoVertical.Checked = !rdoHorizontal.Checked;
            chkShowLog.Checked = Options.ShowLog;
            txtTempFolder.Text = Options.TempFolder;
            txtOutputFolder.Text = Options.OutputFolder;
        }

        /// <summary>
        /// Stores the options; the caller re-applies them when the dialog returns OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Options.SelectedOrientation = rdoHorizontal.Checked ? Options.Orientation.Horizontal : Options.Orientation.Vertical;
            Options.ShowLog = chkShowLog.Checked;
            Options.TempFolder = txtTempFolder.Text;
            Options.OutputFolder = txtOutputFolder.Text;
            Options.SaveOptions();
            DialogResult = DialogResult.OK;
        }
    }
}
