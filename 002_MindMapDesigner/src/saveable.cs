/*
 * Serializable copies of a mind map node and of the WPF value types it uses let a whole node tree
 * be written out and rebuilt. SaveableItem's constructor copies a DesignerItem's properties,
 * canvas position and styling, turns Color, Thickness and CornerRadius into the small structs, and
 * recurses into each child. GetNode reverses this: it creates a new DesignerItem tree and links
 * each child's ParentNode to its rebuilt parent. SaveableBinder restricts the types that
 * deserialization may resolve to the two list types and the types of this assembly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace MindMapDesigner
{
    [SerializableAttribute]
    public struct SaveableColor
    {
        /// <summary>
        /// The fields are declared as A, B, R, G, but each conversion names them, so the
        /// declaration order has no effect on the channel mapping.
        /// </summary>
        byte A;
        byte B;
        byte R;
        byte G;

        public Color ToColor()
        {
            return Color.FromArgb(A, R, G, B);
        }

        public static SaveableColor FromColor(Color clr)
        {
            return new SaveableColor() { A = clr.A, B = clr.B, R = clr.R, G = clr.G };
        }
    }

    [SerializableAttribute]
    public struct SaveableThickness
    {
        double T;
        double L;
        double B;
        double R;

        public Thickness ToThickness()
        {
            // The Thickness constructor takes left, top, right, bottom, so the fields are
            // reordered here instead of being passed in declaration order.
            return new Thickness(L, T, R, B);
        }


        public static SaveableThickness FromThickness(Thickness th)
        {
            return new SaveableThickness() { T = th.Top, L = th.Left, B = th.Bottom, R= th.Right };
        }
    }

    [SerializableAttribute]
    public struct SaveableCornerRadius
    {
        double TL;
        double TR;
        double BL;
        double BR;

        public CornerRadius ToCornerRadius()
        {
            // The CornerRadius constructor takes top-left, top-right, bottom-right, bottom-left,
            // so BR comes before BL here.
            return new CornerRadius(TL, TR, BR, BL);
        }


        public static SaveableCornerRadius FromCornerRadius(CornerRadius th)
        {
            return new SaveableCornerRadius() { BL = th.BottomLeft, BR = th.BottomRight, TL = th.TopLeft, TR = th.TopRight };
        }


    }



    [SerializableAttribute]
    public class SaveableItem
    {

        public List<string> Files { get; private set; }
     

        public List<SaveableItem> Children { get; private set; }

        public bool Collapsed { get; private set; }

        public string Text { get; private set; }

        public bool IsMoved { get; private set; }

        public string Picture { get; private set; }

        public string Video { get; private set; }

        public DateTime CreationTime { get; private set; }

        public DateTime ModifTime { get; private set; }

        public string Link { get; private set; }
        public string Note { get; private set; }


 
        public GrowingDirection GrowingDirection { get; private set; }

        public ContentType ContentType { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }

        public double Left { get; private set; }
        public double Top { get; private set; }

        public DateTime Reminder { get; private set; }



        public SaveableColor Tag { get; private set; }

        public SaveableColor BorderColor { get; private set; }

        public SaveableColor TextColor { get; private set; }
        public SaveableColor BackgroundColor { get; private set; }
        public SaveableColor EdgeColor { get; private set; }

        public SaveableThickness Thickness{ get; private set; }
        public SaveableCornerRadius CornerRadius { get; private set; }

        public String FontFamily { get; private set; }
        public double FontSize { get; private set; }
        public bool Bold { get; private set; }
        public bool Italic { get; private set; }
        public EdgeStyle EdgeStyle { get; private set; }
        public int EdgeWidth { get; private set; }



        public string WorkingDir { get; private set; }

        public SaveableItem(DesignerItem n)
        {
            this.Files = n.Files;
            this.WorkingDir = n.WorkingDir;
            this.ContentType = n.ContentType;
            this.Reminder = n.Reminder;
            this.Text = n.Text;
            this.Collapsed = n.Collapsed;
            this.Picture = n.Picture;
            this.Link = n.Link;
            this.Note = n.Note;
            this.GrowingDirection = n.GrowingDirection;
            this.X = n.X;
            this.Y = n.Y;
            this.CreationTime = n.CreationTime;
            this.ModifTime = n.ModifTime;
            // Canvas.GetLeft and GetTop return NaN when the node has no position set, and in that
            // case NaN is what gets stored.
            this.Left = Canvas.GetLeft(n);
            this.Top = Canvas.GetTop(n);
            this.IsMoved = n.IsMoved;
            this.Video = n.Video;

            // The unboxing cast throws when Tag holds anything other than a Color, null included,
            // and such a node is saved with a white tag.
            try
            {
                this.Tag = SaveableColor.FromColor((Color)n.Tag);
            }
            catch
            {
                this.Tag = SaveableColor.FromColor(Colors.White);
            }
            // Only exact Italic and Bold are kept. Oblique, SemiBold or any other weight comes
            // back as Normal on load.
            this.Italic = ( n.FontStyle == FontStyles.Italic ) ;
            this.Bold = ( n.FontWeight == FontWeights.Bold );
            this.FontFamily = n.FontFamily.ToString();
            this.FontSize = n.FontSize;
            this.TextColor = SaveableColor.FromColor(n.TextColor);
            this.BackgroundColor = SaveableColor.FromColor(n.BackColor);
            this.BorderColor = SaveableColor.FromColor(n.BorderColor);
            this.EdgeColor = SaveableColor.FromColor(n.EdgeColor);
            this.CornerRadius = SaveableCornerRadius.FromCornerRadius(n.CornerRadius);
            this.Thickness = SaveableThickness.FromThickness(n.BorderThickness);
            this.EdgeStyle = n.EdgeStyle;
            this.EdgeWidth = n.EdgeWidth;
            this.Children = new List<SaveableItem>();
            SaveableItem child;
            // The recursion copies the whole subtree, so saving a root captures every descendant.
            foreach (DesignerItem temp in n.Children)
            {
                child = new SaveableItem(temp);
                Children.Add(child);
            }

        }


        /// <summary>
        /// Rebuilds a live node from this snapshot, and passes the same WorkingDir argument down to
        /// every child.
        /// </summary>
        public DesignerItem GetNode(string WorkingDir)
        {

            DesignerItem n = new DesignerItem(this.Text);

            n.Collapsed = this.Collapsed;

            // Any argument other than the empty string, null included, replaces the saved
            // directory for this node and for all its children.
            if (WorkingDir != "")
            {
                n.WorkingDir = WorkingDir;
            }
            else
            {
                n.WorkingDir = this.WorkingDir;
            }

            n.Files = this.Files;




            n.Reminder = this.Reminder;

            n.Picture = this.Picture;
            n.Link = this.Link;
            n.Note = this.Note;


            n.GrowingDirection = this.GrowingDirection;
            n.X = this.X;
            n.Y = this.Y;

            n.ModifTime = this.ModifTime;
            n.CreationTime = this.CreationTime;
            n.Video = this.Video;
            
            n.Tag = this.Tag.ToColor();

            Canvas.SetLeft(n, this.Left);
            Canvas.SetTop(n, this.Top);

            n.IsMoved = this.IsMoved;

            if (Italic)
            {
                n.FontStyle = FontStyles.Italic;
            }
            else
            {
                n.FontStyle = FontStyles.Normal;
            }

            if (Bold)
            {
                n.FontWeight = FontWeights.Bold;
            }
            else
            {
                n.FontWeight = FontWeights.Normal;
            }

            // The saved family string goes to the FontFamily constructor, which rebuilds the
            // family from that name.
            n.FontFamily = new System.Windows.Media.FontFamily(FontFamily);
            n.FontSize = FontSize;
            n.TextColor = TextColor.ToColor();
            n.BackColor = BackgroundColor.ToColor();
            n.BorderColor = BorderColor.ToColor();
            n.EdgeColor = EdgeColor.ToColor();
            n.CornerRadius = CornerRadius.ToCornerRadius();
            n.BorderThickness = Thickness.ToThickness();
            n.EdgeStyle = this.EdgeStyle;
            n.EdgeWidth = this.EdgeWidth;
            
            DesignerItem child;

            foreach (SaveableItem temp in this.Children)
            {

                child = temp.GetNode(WorkingDir);
                // ParentNode is not saved, so each child's link back to its parent is restored
                // here as the tree is rebuilt.
                child.ParentNode = n;
                n.Children.Add(child);
            }

            // ContentType is applied only after every other property and all children are in
            // place.
            n.ContentType = this.ContentType;

            return n;
        }


    }

    /// <summary>
    /// Lets a map file or clipboard text build only the types that a saved map holds; any other
    /// type named in it is refused.
    /// </summary>
    class SaveableBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and such a name falls
            // through to the exception like any refused type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Generic lists come from the core library, so the two list types that SaveableItem
            // uses are allowed by exact match. Every other type must come from the assembly that
            // defines SaveableItem.
            if (type == typeof(List<string>) || type == typeof(List<SaveableItem>) || (type != null && type.Assembly == typeof(SaveableItem).Assembly))
                return type;
            throw new SerializationException("Not a map: " + typeName);
        }
    }
}
