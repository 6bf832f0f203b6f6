/*
 * Sets the About dialog's caption and labels from the application's product name and version.
 */
using System.Windows.Forms;

namespace Cydaria.Packaging.Viewer
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            // Creates the labels, so it must run before they are assigned below.
            InitializeComponent();

            this.Text = "About " + Application.ProductName;
            lblProductName.Text = Application.ProductName;
            lblVersion.Text = "Version " + Application.ProductVersion;
        }
    }
}
