/*
 * Two adorners draw a 16-pixel icon just outside a DesignerItem and react to mouse presses on it.
 * ImageAdorner puts its icon above the item's top edge and switches the item between image and
 * text content. PauseAdorner puts its icon below the bottom edge and pauses the MediaElement
 * assigned to it, if one was assigned. Each loads its icon file from the Icons folder under the
 * application's base directory on every render.
 */
using System;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;


namespace MindMapDesigner.Adorners
{

    public class ImageAdorner : Adorner
    {
        DesignerItem designerItem;
        public ImageAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
        }


        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // The two buttons are tested separately, so a press with both held runs the left
            // branch and then the right one, which leaves the item in text mode with its picture
            // cleared.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                designerItem.ContentType = ContentType.Image;
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                designerItem.Picture = "";
                designerItem.ContentType = ContentType.Text;
            }
        }


        protected override void OnRender(DrawingContext drawingContext)
        {

            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage bi = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\70.png", UriKind.Absolute));


            //set initialPoint
            Point initialPoint = new Point(adornedElementRect.Left + 34, adornedElementRect.Top - 10);
            // The icon is centred on initialPoint: the rect starts at (0,0), so the centre is (34,
            // -10) and the image spans x 26 to 42 and y -18 to -2, just above the item.
            drawingContext.DrawImage(bi, new Rect(initialPoint.X - 8, initialPoint.Y - 8, 16, 16));

            // The tooltip is reset to the item's current Picture value on each render, so it
            // tracks later changes to the picture.
            base.ToolTip = designerItem.Picture;



        }



    }

    public class PauseAdorner : Adorner
    {
        DesignerItem designerItem;
        public PauseAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            base.ToolTip = "Click to pause the video player.";
        }


        public MediaElement MediaElement { get; set; }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == MouseButtonState.Pressed && MediaElement != null)
            {
                MediaElement.Pause();
            }
        }


        protected override void OnRender(DrawingContext drawingContext)
        {

            Rect adornedElementRect = new Rect(AdornedElement.DesiredSize);

            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);

            BitmapImage bi = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\67.png", UriKind.Absolute));


            // For a 120 by 40 item the centre is (64, 50), so the icon sits 2 to 18 pixels below
            // the bottom edge and 56 pixels in from the right.
            Point initialPoint = new Point(adornedElementRect.Right - 56, adornedElementRect.Bottom + 10);
            drawingContext.DrawImage(bi, new Rect(initialPoint.X - 8, initialPoint.Y - 8, 16, 16));




        }

    }

}
