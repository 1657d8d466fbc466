/*
 * Draws a light-grey dashed frame around a selected node and takes no mouse input.
 */
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
namespace MindMapDesigner.Adorners
{
    public class SelectionAdorner : Adorner
    {
        DesignerItem designerItem;

        public SelectionAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            // Lets clicks and drags reach the node underneath rather than the frame drawn over it.
            this.IsHitTestVisible = false;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.LightGray), 1.5);
            renderPen.DashStyle = DashStyles.Dash;
            double a = 5;
            // Grows the frame by a = 5 on every side: a node of 100 by 40 gets a rectangle at (-5,
            // -5) sized 110 by 50.
            adornedElementRect.X -= a;
            adornedElementRect.Y -= a;
            adornedElementRect.Width += 2 * a;
            adornedElementRect.Height += 2 * a;
            drawingContext.DrawRectangle(renderBrush, renderPen, adornedElementRect);
        }

    }
}
