/*
 * Shows a play icon below a node and, on a left click, starts whatever MediaElement has been
 * assigned to it; with none assigned the click does nothing.
 */
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Controls;
namespace MindMapDesigner.Adorners
{
    public class PlayAdorner : Adorner
    {
        /// <summary>
        /// Set from outside after construction; the adorner only calls Play on it.
        /// </summary>
        public MediaElement MediaElement { get; set; }
        DesignerItem designerItem;

        public PlayAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            this.ToolTip = "Click to start playing the video.";
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if(this.MediaElement!=null)
                    MediaElement.Play();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            BitmapImage ti = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\66.png", UriKind.Absolute));
            // The 16 by 16 icon is centred 78 px left of the node's right edge and 10 px below its
            // bottom, so for Right = 200 it spans x 114 to 130.
            Point Loc = new Point(adornedElementRect.Right - 78, adornedElementRect.Bottom + 10);
            drawingContext.DrawImage(ti, new Rect(Loc.X - 8, Loc.Y - 8, 16, 16));
        }
    }
}
