/*
 * Shows an about window that closes with a true result from its button. It hides the buy button
 * when App.Registered is true, and opens the ServersList about and shop links through
 * Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Licensing;
using MindMapDesigner;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();

            if (App.Registered) { this.bBuy.Visibility = Visibility.Hidden; }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void image1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Process.Start(ServersList.AboutLink);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Process.Start(ServersList.ShopLink);
        }
    }
}
