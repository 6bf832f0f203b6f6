using System;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;

namespace PDF_Toolkit
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // frmMain applies the options as it is built, so they are loaded first.
            Options.LoadOptions();
            pdftron.PDFNet.Initialize(Options.PDFTronLicense);
            Application.Run(new frmMain());
        }
    }
}
