// Stand-in for the MonthCalendar control of J832.Wpf.BagOTricksLib, which no registry serves.
// It hands on to WPF's own Calendar, whose SelectedDate and SelectedDates CalendarDlg uses.
namespace Microsoft.Samples.KMoore.WPFSamples.DateControls
{
    public class MonthCalendar : System.Windows.Controls.Calendar
    {
    }
}
