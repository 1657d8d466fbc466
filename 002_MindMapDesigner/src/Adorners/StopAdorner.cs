/*
 * Adorner that draws a stop icon below a DesignerItem and, on a left click, stops the MediaElement
 * assigned to it from outside; with no player assigned the click does nothing.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace MindMapDesigner.Adorners
{
    public class StopAdorner : Adorner
    {
        DesignerItem designerItem;
        public StopAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            this.designerItem = adornedElement;
            this.ToolTip = "Click to stop the player.";
        }
        public MediaElement MediaElement { get; set; }
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (MediaElement != null)
                {
                    MediaElement.Stop();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\65.png", UriKind.Absolute));

            // Same column as NoteAdorner's icon but 10 below the bottom edge; with MuteAdorner's
            // centre at Right − 12, the two 16-wide icons are 22 apart, leaving a 6-unit gap
            // between them.
            Point ellipseCenter = new Point(adornedElementRect.Right - 34, adornedElementRect.Bottom + 10);
            drawingContext.DrawImage(elephantImage, new Rect(ellipseCenter.X - 8, ellipseCenter.Y - 8, 16, 16));
        }
    }
}
