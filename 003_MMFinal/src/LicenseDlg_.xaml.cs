using System.Windows;
using System.Windows.Input;
using System.Diagnostics;

namespace MMFinal
{
    /// <summary>
    /// the about us dialog box 
    /// </summary>
    public partial class LicenseDlg : Window
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public LicenseDlg()
        {
            InitializeComponent();
            
        }
        /// <summary>
        /// this is our ok button we say ok and leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        /// <summary>
        /// open the about link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the link with the shell's default handler. It needs ServersList.Populate to
            // have run first.
            Process.Start(ServersList.AboutLink);
        }

        /// <summary>
        /// open the shop link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Process.Start(ServersList.ShopLink);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When there is no licence the labels stay empty.
            if (App.License != null)
            {
                lCompanyName.Content = App.License.CompanyName;
                lLicensedTo.Content = App.License.Name + " " + App.License.SurName;
                lRegistered.Content = App.License.RegistrationDate;
            }
        }
    }
}
