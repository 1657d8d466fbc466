/*
 * Adorner that draws a note icon above the top-right area of a DesignerItem, with a tooltip about
 * the node's note; it handles no mouse input itself.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace MindMapDesigner.Adorners
{
    public class NoteAdorner : Adorner
    {
        public DesignerItem designerItem { get; set; }
        public NoteAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            this.ToolTip = "Click to read the node's attached note.";
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\72.png", UriKind.Absolute));

            // The centre is 34 in from the right edge and 10 above the top: for a 100-wide element
            // that is (66, −10), a square spanning 58–74 across and −18 to −2 down.
            Point ellipseCenter = new Point(adornedElementRect.Right - 34, adornedElementRect.Top - 10);
            drawingContext.DrawImage(elephantImage, new Rect(ellipseCenter.X - 8, ellipseCenter.Y - 8, 16, 16));
        }
    }
}
