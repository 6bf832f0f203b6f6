using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;

namespace Cydaria.Tests
{
    /// <summary>
    /// Each test starts from the default layout with the log hidden; when it ends its windows
    /// close, the user's options come back and the test folders go.
    /// </summary>
    public abstract class OptionsFixture : IDisposable
    {
        private readonly Options.Orientation _orientation;
        private readonly bool _showLog;
        private readonly string _tempFolder;
        private readonly string _outputFolder;

        protected OptionsFixture()
        {
            Options.LoadOptions();
            _orientation = Options.SelectedOrientation;
            _showLog = Options.ShowLog;
            _tempFolder = Options.TempFolder;
            _outputFolder = Options.OutputFolder;
            Options.SelectedOrientation = Options.Orientation.Vertical;
            Options.ShowLog = false;
            // Mono's file dialogs open in the folder they last showed, else on the desktop, and refuse
            // every path where neither exists; an earlier test's folder is gone by now.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }

            Options.SelectedOrientation = _orientation;
            Options.ShowLog = _showLog;
            Options.TempFolder = _tempFolder;
            Options.OutputFolder = _outputFolder;
            Options.SaveOptions();
            Directory.Delete(Pdfs.Root, true);
        }
    }
}
