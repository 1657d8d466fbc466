/*
 * Adorner that draws a video icon above the top-left area of a DesignerItem and uses mouse buttons
 * to switch the item's content: a left click shows it as video, a right click clears the Video
 * value and returns it to text. The tooltip shows the item's Video value.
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
    public class VideoAdorner : Adorner
    {
        DesignerItem designerItem;
        public VideoAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            this.designerItem = adornedElement;
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                designerItem.ContentType = ContentType.Video;
            }

            // Both buttons are checked separately; if both are pressed, the right-button branch
            // runs last and the item ends as Text with an empty Video.
            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                designerItem.Video = "";
                designerItem.ContentType = ContentType.Text;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Transparent);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\64.png", UriKind.Absolute));

            // The centre is (Left + 12, Top − 10), so the square spans 4–20 across and −18 to −2
            // down relative to the element.
            Point ellipseCenter = new Point(adornedElementRect.Left + 12 * 1, adornedElementRect.Top - 10);
            drawingContext.DrawImage(elephantImage, new Rect(ellipseCenter.X - 8, ellipseCenter.Y - 8, 16, 16));

            // Set on every render, so the tooltip shows the Video value as of the last redraw.
            this.ToolTip = designerItem.Video;
        }
    }
}
