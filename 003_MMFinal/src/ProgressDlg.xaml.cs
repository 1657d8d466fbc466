/*
 * Runs a caller-supplied operation on a MindMap after the window first renders and shows its
 * progress. The caller must set Operation, MindMap and DestPath before showing the dialog. The
 * operation reports through UpdateInfo, which gets an overall percentage and per-file details.
 * Success closes the dialog with true, and any exception is logged through App.Log and closes it
 * with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MindMapDesigner;
using static MindMapDesigner.Packager;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for ProgressDlg.xaml
    /// </summary>
    public partial class ProgressDlg : Window
    {
        public ProgressDlg()
        {
            InitializeComponent();
        }

        private void UpdateInfo(int Percent, sProgressInfo pi)
        {
            pbAll.Value = Percent;
            pbCurrent.Value = pi.Percent;
            // File names of 100 characters or more are cut to their first 100 and marked with an
            // ellipsis.
            if (pi.FileName.Length < 100)
                lCurrent.Content = pi.Op.ToString() + " " + pi.FileName + ": " + pi.Percent.ToString() + "%";
            else
                lCurrent.Content = pi.Op.ToString() + " " + pi.FileName.Substring(0, 100) + "... : " + pi.Percent.ToString() + "%";

            lAll.Content = Title + ": " + Percent.ToString();

            // The operation runs synchronously on the UI thread, so DoEvents lets the window
            // repaint between updates.
            System.Windows.Forms.Application.DoEvents();
        }

        public OpFnc Operation { get; set; }

        public MindMap MindMap { get; set; }

        public string DestPath { get; set; }

        public delegate void OpFnc(MindMap mm, string dest, UpdateInfo Update);


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try{
            Operation(this.MindMap , this.DestPath, UpdateInfo);
            DialogResult=true;}
            catch(Exception ex)
            {
                App.Log.WriteError(ex );
                DialogResult=false;
            }
        }
    }
}
