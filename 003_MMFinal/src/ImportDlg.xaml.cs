/*
 * Asks for a source directory and a whole-number depth, then builds a DesignerItem tree from that
 * directory with ImportExport.FromDirectory and exposes it through Node. Browse fills the path box
 * from a folder picker, and the depth box rejects non-digit keystrokes. OK checks both values
 * before importing and closes with a true result. Escape or Cancel closes with false and leaves
 * Node unset.
 */
using System.Windows;
using System.Windows.Controls;
using MindMapDesigner;
using System.IO;
using wf = System.Windows.Forms;
using static MindMapDesigner.Packager;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for ImportDlg.xaml
    /// </summary>
    public partial class ImportDlg : Window
    {

        public ImportDlg()
        {
            InitializeComponent();
        }

        public DesignerItem Node{get;private set;}

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        void Browse_Click(object sender, RoutedEventArgs e)
        {
            wf.FolderBrowserDialog fb = new wf.FolderBrowserDialog();
            fb.ShowDialog();
            // An empty SelectedPath means nothing was chosen, so the current path text is kept.
            if(fb.SelectedPath !="")
                tDS.Text = fb.SelectedPath;
        }

        private void DSOK_Click(object sender, RoutedEventArgs e)
        {
            if(!Directory.Exists(tDS.Text))
            {
                MessageBox.Show("Error : Please select an existing Directory.", "Systemizer", MessageBoxButton.OK, MessageBoxImage.Hand);
                // A missing directory reopens the folder picker so the user can choose again, and
                // the dialog stays open.
                Browse_Click(null, null);
                return;
            }
            int depth;
            if (!int.TryParse(tMSD.Text, out depth))
            {
                MessageBox.Show("Error : Please enter a whole number as the depth.", "Import", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            Node = ImportExport.FromDirectory(tDS.Text,depth);
            DialogResult = true;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape) Cancel_Click(null, null);
        }

        private void tMSD_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            int i;
            // Each typed chunk must parse as an integer, so a letter or a lone minus sign is
            // rejected before it reaches the box.
            if (!int.TryParse(e.Text, out i)) e.Handled = true;
           
        }


    }
}
