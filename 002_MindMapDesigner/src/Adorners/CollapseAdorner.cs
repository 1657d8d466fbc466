/*
 * Draws a small circled icon beside a node, on the side the node grows toward, and on a left click
 * flips the node's Collapsed flag, asks the node to update the canvas and redraws itself. The
 * adorner keeps no state of its own. It reads and writes the DesignerItem it is attached to, and
 * that item's GrowingDirection picks the side.
 */
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
namespace MindMapDesigner.Adorners
{
    public class CollapseAdorner : Adorner
    {
        DesignerItem designerItem;

        public CollapseAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The icon drawn does not depend on Collapsed; only the flag and the canvas
                // change.
                designerItem.Collapsed = !designerItem.Collapsed;
                designerItem.UpdateCanvas();
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.5);
            double r = 5;
            BitmapImage ci = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\edit_add.png", UriKind.Absolute));
            // With r = 5 and a node whose Right is 100, the circle is centred at x = 107 and the 8
            // by 8 icon spans x 103 to 111. On the left side with Left = 0, the circle sits at x =
            // -7 and the icon at -11 to -3. Both are centred vertically.
            if(designerItem.GrowingDirection==GrowingDirection.Right)
            {
                drawingContext.DrawEllipse(renderBrush, renderPen, new Point(adornedElementRect.Right + 2 + r, (adornedElementRect.Top + adornedElementRect.Bottom) / 2), r, r);
                drawingContext.DrawImage(ci, new Rect(adornedElementRect.Right + 3, (adornedElementRect.Top + adornedElementRect.Bottom) / 2 - r + 1, r * 2 - 2, r * 2 - 2));
            }
            else
            {
                drawingContext.DrawEllipse(renderBrush, renderPen, new Point(adornedElementRect.Left - 2 - r, (adornedElementRect.Top + adornedElementRect.Bottom) / 2), r, r);
                drawingContext.DrawImage(ci, new Rect(adornedElementRect.Left - r*2-1, (adornedElementRect.Top + adornedElementRect.Bottom) / 2 - r+1, r * 2-2, r * 2-2));
            }
        }

    }
}
