/*
 * Starts the application: creates a logger that is switched on only by a "-debug" argument, loads
 * the server list, handles a file passed as the first argument, and then picks the first window
 * from the licence check result. The outcome is kept in public static fields that the rest of the
 * program can read. The order of steps matters. Log must exist before the second try block,
 * because its catch writes to it. OpenFile runs before the licence is checked. A failed server
 * list load, a bad licence or any exception ends the application instead of opening a window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.IO;
using System.Printing;
using System.Windows.Markup;

using Licensing;

namespace MMFinal
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Path of a .mmf file given on the command line, set by OpenFile; it stays an empty string
        /// when no such file was passed.
        /// </summary>
        public static string ToOpen = "";
        public static bool Registered = false;
        public static bool Expired = false;

        public static License License;
        /// <summary>
        /// Copied from LicenseValidator.FirstRunDate after the validator is created, so it holds
        /// the value the validator reports.
        /// </summary>
        public static DateTime FirstLaunchDate;    
        public static Logger Log;

        protected override void OnStartup(StartupEventArgs e)
        {
            #region Log Init
            try
            {
                Log = new Logger();
                // Logging stays off unless some argument equals "-debug" in any letter case and at
                // any position.
                Log.Enabled = false;
                foreach (string arg in e.Args)
                {
                    string lower = arg.ToLower();

                    if (lower == "-debug")
                    {
                        Log.Enabled = true;
                        System.Windows.MessageBox.Show("Systemizer is running in debug mode !");
                    }

                  
                }
            }
            catch (System.Exception exc)
            {
                // The application cannot continue without a logger, since the later catch block
                // calls Log.WriteError.
                System.Windows.MessageBox.Show("Log init error\n" + exc.Message);
                Shutdown();
                return;
            }
            #endregion

            try
            {
                Log.WriteLine("Normal Startup");

                #region wpf startup
                base.OnStartup(e);

                #endregion

                // A false result stops startup before any licence work or file handling is done.
                if (!ServersList.Populate() )
                {
                    System.Windows.MessageBox.Show("Some files are either missing or corrupted. Please reinstall Systemizer.", "Missing Files", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    Shutdown();
                    return;
                        
                }
                // FirstRunDate is written on the first start only; later assignments are ignored.
                // It is written before the argument below is checked, so that check meets a
                // started trial.
                LicenseValidator.FirstRunDate = DateTime.Now;

                //Handle the file open here

                if (e.Args.Count() > 0 && e.Args[0].ToLower() != "-debug")
                {
                    // Only the first argument is treated as a file, and a leading "-debug" is
                    // never treated as one. For example, the arguments {"map.mmf", "-debug"} open
                    // map.mmf and also turn logging on.
                    OpenFile(e.Args[0]);
                }
#region License check

                // OpenFile has already run, so a registered .slf passed on the command line has
                // been copied to License.slf and is the file checked here on this same launch.
                LicenseValidator license = new LicenseValidator();

                FirstLaunchDate = LicenseValidator.FirstRunDate;
                // The licence is always looked for as License.slf in the folder that holds the
                // executable.
                string licenseFile = System.Windows.Forms.Application.StartupPath + @"\License.slf";

                // Registered, Valid and Expired set StartupUri; Bad shuts down, so every result
                // opens a window or ends the application.
                switch (license.CheckLicense(licenseFile))
                {
                    case LicenseType.Registered:
                        StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
                        Registered = true;
                        Expired = false;
                        // License is loaded only for a registered licence and stays null
                        // otherwise.
                        License = License.FromFile(licenseFile);

                        break;

                    case LicenseType.Valid:
                        Registered = false;
                        // A running trial leaves Expired false, while a lapsed one sets it, so the
                        // dialog shows the days left and offers to continue only for the former.
                        Expired = false;
                        StartupUri = new System.Uri("ExpiredDlg.xaml", System.UriKind.Relative);
                        break;

                    case LicenseType.Expired:
                        Registered = false;
                        Expired = true;
                        StartupUri = new System.Uri("ExpiredDlg.xaml", System.UriKind.Relative);
                        break;

                    case LicenseType.Bad:
                        System.Windows.MessageBox.Show("Your license file seems to be corrupted.\n Please contact the support in order to receive a valid one.", "Corrupted License", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        // The rejected file is removed from the startup folder before the
                        // application closes.
                        File.Delete(licenseFile);
                        Shutdown();
                        // Returning here skips the LastRunDate update below.
                        return;
                }
#endregion
                // Reached only after a Registered, Valid or Expired result, so LastRunDate is
                // recorded only on startups that open a window.
                LicenseValidator.LastRunDate = DateTime.Now;

            }
            catch (Exception x)
            {
                
                //Tell the user something is wrong
                
                Log.WriteError(x);
                System.Windows.MessageBox.Show(x.Message);
                
                // Covers failures in server list loading, file handling and the licence check
                // alike. The error is logged, then shown, and then the application closes.
                Shutdown();
            }
        }
        /// <summary>
        /// Dispatches on the lower-cased extension. Files with any other extension, or with none,
        /// are ignored without a message.
        /// </summary>
        void OpenFile(string FileName)
        {
            switch (Path.GetExtension(FileName).ToLower())
            {
                case ".slf":
                    LicenseValidator lv = new LicenseValidator();
                    // The same check used at startup has to return Registered before the file is
                    // copied. Passing true to File.Copy overwrites any existing License.slf.
                    if (lv.CheckLicense(FileName) == LicenseType.Registered)
                    {
                        File.Copy(FileName, System.Windows.Forms.Application.StartupPath + @"\License.slf", true);
                        System.Windows.MessageBox.Show("License File Registered Successfully !");
                    }
                    else
                        System.Windows.MessageBox.Show("License file is invalid.", "License file is invalid.", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    break;

                case ".mmf":
                    // The file is only recorded here; it is opened later by whatever code reads
                    // App.ToOpen.
                    ToOpen = FileName;

                    break;
            }
        }
       
    }
}
