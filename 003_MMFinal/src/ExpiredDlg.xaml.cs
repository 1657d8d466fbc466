/*
 * Shows the trial status window. While the trial runs, it reports the days left and lets the user
 * continue into Window1; once App.Expired is set, it only offers closing. From here the user can
 * open the about or shop links, register through UserInfoDlg, copy the computer identifier, or
 * load a license file. A file that LicenseValidator rates Registered is copied next to the
 * executable and the application restarts.
 */
namespace MMFinal
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using Licensing;
    using System.Diagnostics;

    /// <summary>
    /// Interaction logic for ExpiredDlg.xaml
    /// </summary>
    public partial class ExpiredDlg : Window
    {
        public ExpiredDlg()
        {
            InitializeComponent();
        }

        void image1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the link through the shell, so the system's default handler is used.
            Process.Start(ServersList.AboutLink);
        }

        void bBuy_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(ServersList.ShopLink);
        }

        void bRegister_Click(object sender, RoutedEventArgs e)
        {
            UserInfoDlg uf = new UserInfoDlg();
            uf.ShowDialog();
        }

        void bCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only a running trial may go on into the main window; when expired, the dialog just
            // closes without opening Window1.
            if (App.Expired)
            {
                this.Close();
            }
            else
            {
                new Window1().Show();
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.Expired)
            {
                // Whole elapsed days since first launch: 3 days and 20 hours gives ts.Days 3, so
                // the label says 4 days left of the fixed 7.
                TimeSpan ts = DateTime.Now - App.FirstLaunchDate;
                bCancel.Content = "Continue With Trial";
                lDesc.Content = "This is a trial version.\nYou still have " + (7 - ts.Days) + " days left for evaluation.";
                lInstall.Content = "Installed on : ";
                lInsDate.Content = App.FirstLaunchDate.ToString("MMMM, dd yyyy");
                lExpire.Content = "Expire on : ";
                // Expiry is the first launch date plus the same 7 days used for the count above.
                lExpDate.Content = (App.FirstLaunchDate + +TimeSpan.FromDays(7)).ToString("MMMM, dd yyyy");
            }
            else
            {
                bCancel.Content = "Cancel";
                lDesc.Content = "Your Systemizer Trial Period Has Expired";
                lInstall.Content = "Installed on : ";
                lInsDate.Content = App.FirstLaunchDate.ToString("MMMM, dd yyyy");
                lExpire.Content = "Expired on : ";
                lExpDate.Content = (App.FirstLaunchDate + TimeSpan.FromDays(7)).ToString("MMMM, dd yyyy");
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.Clear();
            // Clearing first and then setting the text leaves only the identifier on the
            // clipboard.
            Clipboard.SetText(LicenseValidator.GetComputerId());
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "Systemizer License File ( *.slf )|*.slf";

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LicenseValidator valid = new LicenseValidator();

                // Only a Registered result installs the file; any other LicenseType shows the
                // error box.
                if (valid.CheckLicense(ofd.FileName) == LicenseType.Registered)
                {
                    // Overwrites any License.slf already in the startup folder, then restarts the
                    // application and closes this dialog.
                    File.Copy(ofd.FileName, System.Windows.Forms.Application.StartupPath + "\\License.slf", true);
                    System.Windows.Forms.Application.Restart();
                    Close();
                }
                else
                {
                    MessageBox.Show("License file is invalid.", "License file is invalid.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
        }
    }
}
