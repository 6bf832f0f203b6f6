using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// Shows and edits the project's metadata: its title and its id.
    /// </summary>
    public partial class frmHAPMetadata : Form
    {
        public frmHAPMetadata()
        {
            InitializeComponent();
        }

        public frmHAPMetadata(string title, string id)
            : this()
        {
            Label = title;
            Identifier = id;
        }

        /// <summary>
        /// The project's title.
        /// </summary>
        public string Label
        {
            get { return txtTitle.Text; }
            set { txtTitle.Text = value; }
        }

        /// <summary>
        /// The project's id, which names the package and its parts.
        /// </summary>
        public string Identifier
        {
            get { return txtIdentifier.Text; }
            set { txtIdentifier.Text = value; }
        }
    }
}
