using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;

namespace Cydaria.Tests
{
    /// <summary>
    /// Starts the Package Viewer and gives it packages to open.
    /// </summary>
    public abstract class ViewerFixture : OptionsFixture
    {
        internal const string Index = @"<?xml version=""1.0""?>
<documentset title=""Test Report"" system=""WELLATOR"" type=""REPORT"" id=""R7"">
  <filerefs>
    <fileref name=""A.pdf"" type=""application/pdf"" size=""1"" date=""2026-12-14"" />
    <fileref name=""B.pdf"" type=""application/pdf"" size=""1"" date=""2026-12-14"" />
  </filerefs>
  <contents>
    <section title=""Chapter A"" level=""1"" file=""A.pdf"" startpage=""1"" endpage=""4"">
      <section title=""A page 3"" level=""2"" file=""A.pdf"" startpage=""3"" endpage=""3"" />
    </section>
    <section title=""Chapter B"" level=""1"" file=""B.pdf"" startpage=""2"" endpage=""2"" />
  </contents>
</documentset>";

        /// <summary>
        /// The Viewer extracts into a test folder.
        /// </summary>
        protected ViewerFixture()
        {
            Options.TempFolder = Pdfs.NewFolder();
            Options.SaveOptions();
        }

        /// <summary>
        /// Starts the program as Program.Main does: the splash screen opens the main window.
        /// </summary>
        internal static frmMain Start()
        {
            new SplashScreen().Show();
            Ui.Pump();
            return Application.OpenForms.OfType<frmMain>().Single();
        }

        /// <summary>
        /// A package of A.pdf (4 pages of text), B.pdf (2 pages without text) and the index, plus
        /// any further files.
        /// </summary>
        internal static string MakePackage(params string[] moreXmlFiles)
        {
            string source = Pdfs.NewFolder();
            Pdfs.Make(Path.Combine(source, "A.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(source, "B.pdf"), "Beta", 2, false);
            File.WriteAllText(Path.Combine(source, "WELLATOR-REPORT-R7.xml"), Index);
            foreach (string name in moreXmlFiles)
            {
                File.WriteAllText(Path.Combine(source, name), "<documentset />");
            }

            string package = Path.Combine(Pdfs.NewFolder(), "R7.pkg");
            ZipFile.CreateFromDirectory(source, package);
            return package;
        }

        internal static frmMain Open(string package)
        {
            frmMain main = Start();
            Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(package), Ui.Ok);
            return main;
        }

        internal static void DoubleClick(frmMain main, string tree, TreeNode node)
        {
            Ui.Get<TreeView>(main, tree).SelectedNode = node;
            Ui.Call(main, tree + "_NodeMouseDoubleClick", main, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }
    }
}
