/*
 * Gathers a user's details for a license request and sends them as a query string in an HTTP GET
 * to the add-request link from ServersList. The dialog closes with DialogResult true only when the
 * server's reply body is exactly "OK", and Cancel closes it with false. The computer id box is
 * filled from LicenseValidator on load. The buy button is hidden for registered users.
 */
using System;
using System.Windows;
using Licensing;
using System.Net;
using System.IO;

namespace MMFinal
{
    /// <summary>
    /// this is mt dialog box component to send to us or be able to analyse user info
    /// </summary>
    public partial class UserInfoDlg : Window
    {
        /// <summary>
        /// constructor for the dialog box in order to analyse and prepare this object 
        /// </summary>
        public UserInfoDlg()
        {
            InitializeComponent();
            // Hidden keeps the button's layout space, so the rest of the form doesn't shift.
            if (App.Registered) 
                bBuy.Visibility = Visibility.Hidden;
            
        }
        /// <summary>
        /// this is me sending user info to our server as request before sending him his key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Each field must be non-empty, though text of only spaces still passes this check.
            if (tName.Text == "" || tSurName.Text == "" || tCompanyName.Text == "" || tEmail.Text == "" || tPayPal.Text == "" || tComputerId.Text == "")
            {
                MessageBox.Show("All Fields are requiered!");
                return;
            }
            HttpWebResponse response = null;
            StreamReader reader = null;
            // If Populate found no addrequestlink element, this is null and the URL becomes just
            // the query string, which WebRequest.Create rejects, so the catch below reports it.
            string url = ServersList.AddRequestLink;

                // EscapeDataString keeps user text from breaking the query; for example, a company
                // name of "A&B" is sent as "A%26B".
                string data = "?name=" + Uri.EscapeDataString(tName.Text) +
                "&surname=" + Uri.EscapeDataString(tSurName.Text) +
                "&company=" + Uri.EscapeDataString(tCompanyName.Text) +
                "&computerid=" + Uri.EscapeDataString(tComputerId.Text) +
                "&paypal=" + Uri.EscapeDataString(tPayPal.Text) +
                "&email=" + Uri.EscapeDataString(tEmail.Text);

            try
            {

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + data);
                response = (HttpWebResponse)request.GetResponse();

                reader = new StreamReader(response.GetResponseStream());
                string str = reader.ReadToEnd();

                // The match is exact and case-sensitive, so a body of "OK" followed by a newline
                // counts as a failure.
                if (str == "OK")
                {
                    MessageBox.Show("Thank you. You will receive your license from admin via e-mail to import into the software When you click on Submit License.");
                }
                else
                {
                    // Throwing with the body as the message sends the server's own text to the
                    // user through the catch handler.
                    Exception ex = new Exception(str);
                    throw ex;
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // This catches network errors, HTTP error statuses, which GetResponse raises as
                // WebException, and non-OK replies; the dialog stays open so the user can retry.
                MessageBox.Show("An error occured during the registration. Please retry later or contact the support.\n error :\n" + ex.Message, "Registration Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                // Closing in finally frees the connection on both the success and failure paths.
                if (response != null)
                    response.Close();
                if (reader != null)
                    reader.Close();
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tComputerId.Text = LicenseValidator.GetComputerId();
        }
    }
}
