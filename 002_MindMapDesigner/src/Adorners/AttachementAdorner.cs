/*
 * Adorner that draws a 16×16 paper-clip icon just outside the top-left corner of a DesignerItem
 * and sets a tooltip about attached files; mouse clicks go straight to the base handler.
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
    public class AttachementAdorner : Adorner
    {
        public DesignerItem designerItem { get; set; }
        public AttachementAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            this.designerItem = adornedElement;
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            // The image is loaded again from the Icons folder under the application base directory
            // on every render.
            BitmapImage elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\paper_clip.png", UriKind.Absolute));

            // The icon is centred 10 units left of and above the element's corner, so its square
            // spans −18 to −2 on both axes and sits wholly outside the element.
            Point ellipseCenter = new Point(adornedElementRect.Left - 10, adornedElementRect.Top - 10);
            drawingContext.DrawImage(elephantImage, new Rect(ellipseCenter.X - 8, ellipseCenter.Y - 8, 16, 16));

            this.ToolTip = "Click to see attached files.";
        }
    }
}
