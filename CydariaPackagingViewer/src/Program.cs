using System;
using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any window is created, or the controls render without visual styles.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The splash screen is the main form, so the application exits when it closes.
            Application.Run(new SplashScreen());
        }
    }
}
