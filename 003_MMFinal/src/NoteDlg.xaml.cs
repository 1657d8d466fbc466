using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace MMFinal
{
    /// <summary>
    /// This is my simple dialog box for the note property of a cell
    /// </summary>
    public partial class NoteDlg : Window
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public NoteDlg()
        {
            InitializeComponent();
            // Requests focus while the window is being built. Window_Loaded then selects the text.
            textBox1.Focus();
        }
        /// <summary>
        /// OK button we say we ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        /// <summary>
        /// cancel and leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// store the value 
        /// </summary>
        public string NoteText {
            // Reads the text box directly, so the value is whatever is in the box when read,
            // whether the dialog closed with OK or Cancel.
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }
        /// <summary>
        /// if the escappe key is pressed then we know we canceled it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Runs the Cancel handler directly. It uses neither argument, so passing null is
                // harmless.
                button2_Click(null, null);
            }
        }
        /// <summary>
        /// select all the data so the user can just override it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting on Loaded lets typing replace a note that was set before the dialog was
            // shown.
            textBox1.SelectAll();
        }
    }
}
