/*
 * Draws a small icon above a node's top edge and, on a left click, switches the node to show its
 * attached text by setting ContentType to Text.
 */
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
namespace MindMapDesigner.Adorners
{
    public class TextAdorner : Adorner
    {
        DesignerItem designerItem;

        public TextAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            this.ToolTip = "Click to show the node's attached text.";
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only this property is set here; how the node reacts to the new content type is
                // up to DesignerItem.
                designerItem.ContentType = ContentType.Text;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            BitmapImage ti = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\71.png", UriKind.Absolute));
            // The icon is centred 56 px right of the node's left edge and 10 px above its top, so
            // it spans y from Top - 18 to Top - 2.
            Point Loc=new Point(adornedElementRect.Left + 56, adornedElementRect.Top - 10);
            drawingContext.DrawImage(ti, new Rect(Loc.X - 8, Loc.Y - 8, 16, 16));
        }
    }
}
