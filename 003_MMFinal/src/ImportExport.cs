/*
 * Turns outside sources into trees of DesignerItem nodes, and writes a canvas out as an image, PDF
 * or XPS file. FromDirectory walks a folder recursively and FromFreeMindMap streams a mind-map XML
 * file of node, edge and font elements. Both link nodes by setting ParentNode and adding to
 * Children, and both return the root. ExportToPDF reuses ExportToImage by writing a temporary
 * bitmap and placing it on one iTextSharp page sized to the canvas. ExportToImage and Export both
 * clear the canvas's LayoutTransform while rendering and restore it afterwards.
 */
namespace MMFinal
{
    using System;
    using System.IO;
    using System.IO.Packaging;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Xps;
    using System.Windows.Xps.Packaging;
    using System.Windows;
    using System.Xml;
    using System.Windows.Media;

    using iTextSharp.text;
    using iTextSharp.text.pdf;

    using MindMapDesigner;

    /// <summary>
    /// Static helpers only; nothing is kept between calls.
    /// </summary>
    class ImportExport
    {
        /// <summary>
        /// Depth limits recursion: 0 lists files only, 1 adds one level of subfolders, and a
        /// negative value never reaches 0 so the whole tree is walked. Returns null when the path
        /// is not an existing directory or can't be listed, and such a subfolder is left out.
        /// </summary>
        static public DesignerItem FromDirectory(string path,int Depth)
        {
            if (!Directory.Exists(path))
                return null;

            // The folder's own name becomes the root text; files come first in Children and
            // subfolders after them.
            DesignerItem root = new DesignerItem(Path.GetFileName(path));

            DirectoryInfo dir = new DirectoryInfo(path);
            DesignerItem ns;

            FileInfo[] files;
            try
            {
                files = dir.GetFiles();
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            foreach (FileInfo fi in files)
            {
                ns = new DesignerItem(fi.Name);
                // The link is the full path with file:/ in front, so a file at C:\a\b.txt gets
                // file:/C:\a\b.txt.
                ns.Link = "file:/"+ fi.FullName;
                ns.ParentNode = root;
                root.Children.Add(ns);
            }

            if (Depth != 0)
            foreach (DirectoryInfo dirin in dir.GetDirectories())
            {
                DesignerItem des = FromDirectory(dirin.FullName, Depth - 1);
                if (des == null)
                    continue;
                // Each subfolder node is marked Collapsed and given the same file:/ link form as
                // files.
                des.Collapsed = true;
                des.Link = "file:/" + dirin.FullName;
                des.ParentNode = root;
                root.Children.Add(des);
            }    
            // False for an empty folder, and also when there are no files and every subfolder was
            // skipped.
            root.HaveChildren = !(root.Children.Count == 0);
            return root;
        }

        /// <summary>
        /// Returns null on any exception, such as a missing file, bad XML or a color, width or size
        /// that doesn't parse, and also when the file ends before the root node closes.
        /// </summary>
        static public DesignerItem FromFreeMindMap(string Path)
        {
            // lastnode is the node currently open in the XML; lastbuildnode briefly holds it as
            // the parent while a child is created.
            DesignerItem root,lastnode,lastbuildnode;
            XmlTextReader reader = null;

            try
            {
                lastnode = null;
                lastbuildnode = null;
                root = null;

                reader = new XmlTextReader(Path);
                // Stops the reader from resolving external references, such as a DTD named in the
                // file.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName.ToUpper() == "NODE")
                        {
                            if (root == null)//its root so create it
                            {
                                lastnode = new DesignerItem();
                                root = lastnode;
                            }
                            else
                            {
                                // Each nested node start becomes a child of the open node: <node
                                // A><node B/><node C></node></node> gives A with children B and C,
                                // because B's empty tag and C's end tag both step back to A.
                                lastbuildnode = lastnode;
                                lastnode = new DesignerItem();
                                lastnode.ParentNode = lastbuildnode;

                                lastbuildnode.Children.Add(lastnode);
                            }

                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                // Attribute names are compared case-insensitively, and unknown
                                // ones are ignored.
                                reader.MoveToAttribute(i);

                                switch (reader.Name.ToUpper())
                                {
                                    case "TEXT":
                                        lastnode.Text = reader.Value;
                                        break;
                                    case "COLOR":
                                        lastnode.TextColor = GetColor(reader.Value);
                                        break;
                                    case "BACKGROUND_COLOR":
                                        lastnode.BackColor = GetColor(reader.Value);
                                        break;
                                }
                            }
                            // Returns to the element so the end-of-node check below sees the
                            // element's name and IsEmptyElement, not the last attribute's.
                            reader.MoveToElement();

                        }

                        // Edge and font elements create no node of their own; they style lastnode,
                        // the node they are nested in.
                        if (reader.LocalName.ToUpper() == "EDGE")
                        {
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);

                                switch (reader.Name.ToUpper())
                                {
                                    case "COLOR":
                                        lastnode.EdgeColor = GetColor(reader.Value);
                                        break;
                                    case "WIDTH":
                                        // int.Parse throws on a non-numeric width, and the outer
                                        // catch turns that into a null result.
                                        lastnode.EdgeWidth = int.Parse(reader.Value);
                                        break;
                                    case "STYLE":
                                        lastnode.EdgeStyle = GetEdgeStyle(reader.Value);
                                        break;
                                }
                            }
                        }

                        if (reader.LocalName.ToUpper() == "FONT")
                        {
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);

                                switch (reader.Name.ToUpper())
                                {
                                    case "BOLD":
                                        // Any value other than TRUE, in any letter case, sets the
                                        // normal weight.
                                        if (reader.Value.ToUpper() == "TRUE")
                                            lastnode.FontWeight = FontWeights.Bold;
                                        else
                                            lastnode.FontWeight = FontWeights.Normal;
                                        break;
                                    case "ITALIC":
                                        if (reader.Value.ToUpper() == "TRUE")
                                            lastnode.FontStyle = FontStyles.Italic;
                                        else
                                            lastnode.FontStyle = FontStyles.Normal;
                                        break;
                                    case "NAME":
                                        lastnode.FontFamily = new FontFamily(reader.Value);
                                        break;
                                    case "SIZE":
                                        // Parsed with the current culture's number format.
                                        lastnode.FontSize = double.Parse(reader.Value);
                                        break;
                                }
                            }
                        }
                    }

                    // Closing the root node ends the read and returns root right away, ignoring
                    // the rest of the file. A leaf written as <node .../> has no end element, so
                    // its start element closes it.
                    if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
                        if (reader.LocalName.ToLower() == "node")
                            if (lastnode.ParentNode == null)
                                return root;
                            else
                                lastnode = lastnode.ParentNode;
                }

                // Reached only when the document ends without the root node closing.
                return null;
            }
            catch
            {
                return null;
            }
            finally
            {
                // Runs on every exit, including the early return of root, so the file is released.
                if (reader != null)
                    reader.Close();
            }


        }
        
        /// <summary>
        /// Writes the canvas at its current rendered size to the file named by path; a null path
        /// does nothing.
        /// </summary>
        static public void ExportToImage(Uri path, Canvas surface)
        {
            if (path == null)
                return;

            // Save current canvas transform
            Transform transform = surface.LayoutTransform;
            // reset current transform (in case it is scaled or rotated)
            surface.LayoutTransform = null;

            // Get the size of canvas
            Size size = new Size(surface.ActualWidth, surface.ActualHeight);
            // Measure and arrange the surface
            // VERY IMPORTANT
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // Create a render bitmap and push the surface to it
            RenderTargetBitmap renderBitmap =
              new RenderTargetBitmap(
                (int)size.Width,
                (int)size.Height,
                96d,
                96d,
                PixelFormats.Pbgra32);
            // The bitmap uses 96 DPI, one pixel per device-independent unit, and the int casts
            // truncate, so a 640.7 by 480 canvas gives 640 by 480 pixels.
            renderBitmap.Render(surface);

            // Create a file stream for saving image
            using (FileStream outStream = new FileStream(path.LocalPath, FileMode.Create))
            {
                BitmapEncoder encoder;

                // The encoder is picked by lower-cased extension; .jpeg and any other extension
                // fall through to BMP.
                switch (Path.GetExtension(path.LocalPath).ToLower())
                {
                    case ".png":
                        encoder = new PngBitmapEncoder();
                        break;
                    case ".jpg":
                        encoder = new JpegBitmapEncoder();
                        break;
                    case ".bmp":
                        encoder = new BmpBitmapEncoder();
                        break;
                    default:
                        encoder = new BmpBitmapEncoder();
                        break;
                }
               
                // push the rendered bitmap to it
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                // save the data to the stream
                encoder.Save(outStream);
            }

            // Restore previously saved layout
            surface.LayoutTransform = transform;
        }

        static public void ExportToPDF(Uri Path, MindMapContainer canvas)
        {
            // The page is exactly the canvas's actual size, one point per canvas unit, with all
            // four margins zero, so the image fills it.
            Document doc = new iTextSharp.text.Document
     (new Rectangle
     (0f, 0f,
     (float)canvas.ActualWidth,
     (float)canvas.ActualHeight), 0f, 0f, 0f, 0f);
            try
            {
                // Temporary bitmap in the user's local application data folder, overwritten on
                // each export; its .bmp extension makes ExportToImage use the BMP encoder.
                Uri ipath = new Uri(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\tmp.bmp");

                ExportToImage(ipath, canvas);

                // The writer is bound to doc before Open, so everything added afterwards goes into
                // the PDF file.
                PdfWriter.GetInstance(doc,
                new FileStream(Path.LocalPath, FileMode.Create)
                );
                doc.Open();
                iTextSharp.text.Image image =
                    iTextSharp.text.Image.GetInstance(ipath);
                doc.Add(image);
            }
            catch (Exception e)
            {
                // Errors are shown to the user and not rethrown, so callers get no signal of
                // failure.
                MessageBox.Show(e.Message, "Export", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Close runs even after an error in the block above, which has been shown.
            doc.Close();
        }

        static System.Windows.Media.Color GetColor(string Val)
        {
            System.Windows.Media.ColorConverter conv = new System.Windows.Media.ColorConverter();

            // Accepts the forms ColorConverter understands, such as #RRGGBB or a named color;
            // anything else throws and ends the import in the caller's catch.
            return (System.Windows.Media.Color)conv.ConvertFrom(Val);
        }
        static EdgeStyle GetEdgeStyle(string val)
        {
            // Case-insensitive; an unrecognized style becomes Linear.
            switch (val.ToLower())
            {
                case "linear":
                    return EdgeStyle.Linear;
                case "bezier":
                    return EdgeStyle.Bezier;
                case "sharp_bezier":
                    return EdgeStyle.SharpBezier;
                case "sharp_linear":
                    return EdgeStyle.SharpLinear;
            }
            return EdgeStyle.Linear;
        }
    
        /// <summary>
        /// Writes the canvas as one XPS document; unlike ExportToImage, it lays out at Width and
        /// Height, not at the actual rendered size.
        /// </summary>
        static public void Export(Uri path, Canvas surface)
        {
            if (path == null)
                return;

            // Save current canvas transform
            Transform transform = surface.LayoutTransform;
            // reset current transform (in case it is scaled or rotated)
            surface.LayoutTransform = null;

            // Get the size of canvas
            Size size = new Size(surface.Width, surface.Height);
            // Measure and arrange the surface
            // VERY IMPORTANT
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // Open new package file for write
            Package package = Package.Open(path.LocalPath, FileMode.Create);
            // FileMode.Create replaces any existing file at the path.
            XpsDocument doc = new XpsDocument(package);
            // Create a XpsDocumentWriter for new document
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
            // write canvas's visual to the document
            writer.Write(surface);

            // unlock the file for other uses
            doc.Close();
            package.Close();
            

            // Restore previously saved layout
            surface.LayoutTransform = transform;
        }
    }
}
