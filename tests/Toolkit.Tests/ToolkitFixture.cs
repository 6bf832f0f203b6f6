using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cydaria.Packaging.Viewer;
using PDF_Toolkit;

namespace Cydaria.Tests
{
    /// <summary>
    /// Starts the PDF Toolkit with its temp and output folders in a test folder, and gives it
    /// projects to work on.
    /// </summary>
    public abstract class ToolkitFixture : OptionsFixture
    {
        protected ToolkitFixture()
        {
            Folder = Pdfs.NewFolder();
            Options.TempFolder = Path.Combine(Folder, "temp");
            Options.OutputFolder = Path.Combine(Folder, "output");
            Options.SaveOptions();
        }

        /// <summary>
        /// The test's own folder: its project, its PDFs, the temp and output folders.
        /// </summary>
        protected string Folder { get; private set; }

        /// <summary>
        /// Starts the program as Program.Main does.
        /// </summary>
        internal static frmMain Start()
        {
            Options.LoadOptions();
            pdftron.PDFNet.Initialize(Options.PDFTronLicense);
            frmMain main = new frmMain();
            main.Show();
            Ui.Pump();
            return main;
        }

        /// <summary>
        /// Writes the project index R7.xml into the test folder.
        /// </summary>
        internal string Write(string contents, string attributes = @"title=""Field Report"" system=""WELLATOR"" type=""REPORT"" id=""R7""")
        {
            string index = Path.Combine(Folder, "R7.xml");
            File.WriteAllText(index, "<documentset " + attributes + ">" + contents + "</documentset>");
            return index;
        }

        /// <summary>
        /// Starts the program and opens the index, answering the metadata dialog with OK.
        /// </summary>
        internal static frmMain OpenIndex(string index)
        {
            frmMain main = Start();
            Ui.Answering(() => Ui.Click(main, "openXMLFileToolStripMenuItem_Click"), Ui.ChooseFile(index), Ui.Ok);
            return main;
        }

        internal frmMain Open(string contents)
        {
            return OpenIndex(Write(contents));
        }

        /// <summary>
        /// Alpha.pdf (4 pages) and Beta.pdf (2 pages) in the test folder, bookmarked as Intro
        /// (Alpha 1) with Detail (Alpha 2), End (Alpha 4), a split, and Beta (Beta 1).
        /// </summary>
        internal frmMain OpenAlphaBeta()
        {
            Pdfs.Make(Path.Combine(Folder, "Alpha.pdf"), "Alpha", 4);
            Pdfs.Make(Path.Combine(Folder, "Beta.pdf"), "Beta", 2);
            return Open(@"<filerefs><fileref name=""Alpha.pdf"" /><fileref name=""Beta.pdf"" /></filerefs><contents>"
                + Section("Intro", "Alpha.pdf", 1, Section("Detail", "Alpha.pdf", 2)) + Section("End", "Alpha.pdf", 4)
                + @"<section title=""-"" />" + Section("Beta &quot;B&quot;", "Beta.pdf", 1) + "</contents>");
        }

        /// <summary>
        /// Packages the project, answering its dialogs, and returns the package's path.
        /// </summary>
        internal string Package(frmMain main, params Action<Form>[] answers)
        {
            Ui.Answering(() => Ui.Click(main, "packageForWELLATORToolStripMenuItem_Click"), answers);
            return Path.Combine(Folder, "output", "WELLATOR-REPORT-R7.pkg");
        }

        internal static System.Xml.XmlElement Xml(string file)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(file);
            return doc.DocumentElement;
        }

        internal static string Section(string title, string file, int start, string children = "")
        {
            return string.Format(@"<section title=""{0}"" file=""{1}"" startpage=""{2}"">{3}</section>", title, file, start, children);
        }

        /// <summary>
        /// Selects the node and runs a menu item's handler on it.
        /// </summary>
        internal static void OnNode(frmMain main, TreeNode node, string handler)
        {
            node.TreeView.SelectedNode = node;
            Ui.Click(main, handler);
        }

        internal static string Text(frmMain main, string control)
        {
            return Ui.Get<Control>(main, control).Text;
        }
    }
}
