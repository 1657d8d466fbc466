using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MMFinal
{
    /// <summary>
    /// Interaction logic for CalendarDlg.xaml
    /// </summary>
    public partial class CalendarDlg : Window
    {
        public CalendarDlg()
        {
            InitializeComponent();
        }

        public bool Reminder { get; private set; }
        public string Append { get; private set; }
        public DateTime Date 
        {
            get
            {
                // Takes the last selected date; throws when nothing is selected.
                DateTime    Last = monthCalendar.SelectedDates.Last();   
                // Throws if either box is empty or holds a value out of range, such as 24 hours or
                // 75 minutes; Add and Append close the dialog only on a valid time.
                return new DateTime( Last.Year, monthCalendar.SelectedDates.Last().Month, monthCalendar.SelectedDates.Last().Day, int.Parse(tHours.Text), int.Parse(tMinutes.Text), 0);
            }
            set
            {
                monthCalendar.SelectedDate = value;
                tHours.Text = value.Hour.ToString();
                // Written without padding, so 9:05 shows as "9" and "5".
                tMinutes.Text = value.Minute.ToString();
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            Reminder = true;
            if (TimeIsValid())
                this.DialogResult = true;
        }

        private void Append_Click(object sender, RoutedEventArgs e)
        {
            Reminder = false;
            if (TimeIsValid())
                this.DialogResult = true;
        }

        /// <summary>
        /// True when the boxes hold a time from 0:00 to 23:59; otherwise says so, and the dialog
        /// stays open.
        /// </summary>
        private bool TimeIsValid()
        {
            int hours, minutes;
            if (int.TryParse(tHours.Text, out hours) && hours >= 0 && hours < 24 && int.TryParse(tMinutes.Text, out minutes) && minutes >= 0 && minutes < 60)
                return true;
            MessageBox.Show("Error : Please enter a time from 0:00 to 23:59.", "Date", MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void tMinutes_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int val;
            // Checks only each typed character, so every digit passes and two digits such as 75
            // can still be entered; pasted text is not checked here.
            if (!int.TryParse(e.Text, out val) || val < 0 || val >= 60)
            {
                e.Handled = true;
            }
        }

        private void tHours_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int val;
            // Same rule as for minutes: only each single digit is tested, not the whole hour.
            if (!int.TryParse(e.Text, out val) || val < 0 || val > 24)
            {
                e.Handled = true;
            }
        }
    }
}
