/*
 * Collects a link target in textBox1, which is focused and fully selected on open, and the caller
 * reads it after the dialog returns. Browse writes any picked file with a File:/ prefix. OK or
 * Return closes with true, and Cancel or Escape closes with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Forms;

namespace MMFinal
{
    public partial class LinkDlg : Window
    {
        public LinkDlg()
        {
            InitializeComponent();
            this.textBox1.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "All files (*.*)|*.*";
            ofd.ShowDialog();
            // An empty FileName means no file was picked, so the current text is left unchanged.
            if (ofd .FileName  != "")
                textBox1.Text = "File:/" + ofd.FileName;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape) Button_Click_2(null, null);
            if (e.Key == Key.Return) Button_Click_1(null, null);

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textBox1.SelectAll();

        }
    }
}
