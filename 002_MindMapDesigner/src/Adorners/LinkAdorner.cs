using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
namespace MindMapDesigner.Adorners
{
    /// <summary>
    /// Icon above the node at 12 from its right edge; clicking it opens the node's link.
    /// </summary>
    public class LinkAdorner : Adorner
    {
        public DesignerItem designerItem { get; set; }

        public LinkAdorner(DesignerItem adornedElement)
            : base(adornedElement)
        {
            designerItem = adornedElement;
            this.ToolTip = "Click to visit the node's attached link.";
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Uri uri;
                // Only absolute http, https and file links are passed to Process.Start, file links
                // only while their file or folder exists; any other text or scheme is ignored. The
                // shell opens a file with its program and a folder in Explorer.
                if (Uri.TryCreate(designerItem.Link, UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.IsFile)
                    && (!uri.IsFile || System.IO.File.Exists(uri.LocalPath) || System.IO.Directory.Exists(uri.LocalPath)))
                {
                    System.Diagnostics.Process.Start(uri.IsFile ? uri.LocalPath : uri.AbsoluteUri);
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);
            SolidColorBrush renderBrush = new SolidColorBrush(Colors.Green);
            renderBrush.Opacity = 0.2;
            Pen renderPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            BitmapImage ti = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\Icons\\73.png", UriKind.Absolute));
            Point Loc = new Point(adornedElementRect.Right - 12, adornedElementRect.Top - 10);
            drawingContext.DrawImage(ti, new Rect(Loc.X - 8, Loc.Y - 8, 16, 16));
        }
    }
}
