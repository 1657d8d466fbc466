/*
 * Dialog that lists and manages the files attached to a DesignerItem. Item must be set before the
 * dialog is shown, and AddNew makes it open the file picker as soon as it loads. The list is bound
 * to Item.Files. Adding and removing go through the item's own methods, and the list is then
 * refreshed to show the change.
 */
using System.Windows;
using System.Windows.Controls;
using MindMapDesigner;
using Forms = System.Windows.Forms;
using System.Diagnostics;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for AttachementDlg.xaml
    /// </summary>
    public partial class AttachementDlg : System.Windows.Window
    {
        public AttachementDlg()
        {
            InitializeComponent();
        }

        public DesignerItem Item { get; set; }

        public bool AddNew { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Item == null)
            {
                // Without an item there is nothing to show, so the dialog closes at once with a
                // false result.
                DialogResult = false;
                return;
            }

            if (AddNew)
            {
                AddFile();
            }

            // Binding happens after the optional AddFile call, so files picked on load are already
            // in Item.Files.
            listView1.ItemsSource = Item.Files;
        }

        private void bOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void bAdd_Click(object sender, RoutedEventArgs e)
        {
            AddFile();
        }

        public void AddFile()
        {
            Forms.OpenFileDialog ofd = new Forms.OpenFileDialog();
            ofd.Filter = "All Files (*.*) |*.*";
            ofd.Multiselect = true;

            if (ofd.ShowDialog() == Forms.DialogResult.OK)
            {
                foreach (string fileName in ofd.FileNames)
                {
                    Item.AddFile(fileName);
                }
                // Refresh makes the list reread Item.Files so that the added files appear.
                listView1.Items.Refresh();
            }
        }

        

        private void bRemove_Click(object sender, RoutedEventArgs e)
        {
            foreach (string fileName in listView1.SelectedItems)
            {
                Item.RemoveFile(fileName);
            }
            listView1.Items.Refresh();
        }

        private void bView_Click(object sender, RoutedEventArgs e)
        {
            foreach (string fileName in listView1.SelectedItems)
            {
                // One process is started for each selected path, opening that file with the
                // program Windows associates with it.
                ProcessStartInfo start = new ProcessStartInfo(fileName);
                Process.Start(start);
            }
         
        }

    }
}
