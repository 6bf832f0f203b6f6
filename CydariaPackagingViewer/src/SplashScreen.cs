using System;
using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// The program's main form: it starts the program and closes with the main window.
    /// </summary>
    public partial class SplashScreen : Form
    {
        public SplashScreen()
        {
            InitializeComponent();

            lblProductName.Text = Application.ProductName;
        }

        /// <summary>
        /// Loads the options and the PDF library, then opens the main window. Closing the main
        /// window closes this form, which ends the program.
        /// </summary>
        private void SplashScreen_Shown(object sender, EventArgs e)
        {
            Refresh();
            Options.LoadOptions();
            pdftron.PDFNet.Initialize(Options.PDFTronLicense);

            frmMain main = new frmMain();
            main.FormClosed += delegate { Close(); };
            Hide();
            main.Show();
        }
    }
}
