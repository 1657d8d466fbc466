/*
 * Adorner for a DesignerItem that draws a speaker-style icon below its bottom-right corner and, on
 * a left click, toggles the volume of the MediaElement assigned from outside. After each toggle it
 * redraws itself, so the icon follows the player's current volume.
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
    public class MuteAdorner : Adorner
    {
        DesignerItem designerItem;
        public MuteAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            this.designerItem = adornedElement;
            this.ToolTip = "Click to mute/unmute the player.";
        }

        public MediaElement MediaElement { get; set; }
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && this.MediaElement != null)
            {
                // MediaElement.Volume is clamped to 0 through 1, so 100 acts as full volume. With
                // no MediaElement assigned the click does nothing.
                if (MediaElement.Volume == 0) MediaElement.Volume = 100;
                else MediaElement.Volume = 0;

                // Redrawing makes OnRender pick the icon that matches the new volume.
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage elephantImage;

            // 69.png is shown only while an assigned player is at zero volume; with no player, or
            // any nonzero volume, 68.png is shown.
            if (MediaElement != null && MediaElement.Volume == 0)
            {
                elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\69.png", UriKind.Absolute));
            }
            else
            {
                elephantImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\68.png", UriKind.Absolute));
            }

            // The icon centre sits 12 units in from the right edge and 10 below the bottom: for a
            // 100×40 element the centre is (88, 50) and the square spans 80–96 across and 42–58
            // down.
            Point ellipseCenter = new Point(adornedElementRect.Right - 12, adornedElementRect.Bottom + 10);
            drawingContext.DrawImage(elephantImage, new Rect(ellipseCenter.X - 8, ellipseCenter.Y - 8, 16, 16));
        }
    }
}
