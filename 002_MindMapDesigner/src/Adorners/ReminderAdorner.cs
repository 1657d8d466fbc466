/*
 * Draws a 16 px reminder icon below a node's bottom-left corner and shows the reminder time as a
 * tooltip. The icon is a date icon while the node's Reminder lies in the future and a different
 * icon once it is due or past.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
namespace MindMapDesigner.Adorners
{
    public class ReminderAdorner : Adorner
    {
        public DesignerItem designerItem { get; set; }

        public ReminderAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.5);
            BitmapImage ci;
            // The icon and the tooltip are chosen only when the adorner renders, so a reminder
            // whose time passes keeps its old icon until the next redraw.
            if (designerItem.Reminder > DateTime.Now)
                ci = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\date.png", UriKind.Absolute));
            else
                ci = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\error.png", UriKind.Absolute));
            Point Loc = new Point(adornedElementRect.Left + 10, adornedElementRect.Bottom + 10);
            drawingContext.DrawImage(ci, new Rect(Loc.X - 8, Loc.Y - 8, 16, 16));
            this.ToolTip = designerItem.Reminder.ToString()+"\n( Right-click to remove the reminder. )";
        }
    }
}
