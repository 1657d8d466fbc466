using MindMapDesigner;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MMFinal
{
    /// <summary>
    /// select the node type and it's formatting
    /// </summary>
    public partial class NodeStyleDlg : Window
    {
        /// <summary>
        /// Preview node shown in TestCanvas. It stays null until Window_Loaded, so every setter
        /// checks it and before loading only stores the value and updates the swatch.
        /// </summary>
        DesignerItem n1;
        #region ..................... properties ............
        Color background;
        /// <summary>
        /// Setting this also repaints the swatch and, once the preview exists, pushes the colour to
        /// it and invalidates it, so the preview follows every change.
        /// </summary>
        public Color BackgroundClr { get { return background; } set { background = value; rBackground.Fill = new SolidColorBrush(value);  if (n1 != null) n1.BackColor = value; if (n1 != null) n1.InvalidateVisual(); } }
        Color border;
        public Color BorderClr { get { return border; } set { border = value; rBorder.Fill = new SolidColorBrush(value); if (n1 != null) n1.BorderColor = value; if (n1 != null) n1.InvalidateVisual(); ; } }
        Color text;
        public Color TextClr { get { return text; } set { text = value; rForeGround.Fill = new SolidColorBrush(value); if (n1 != null) n1.TextColor = value; if (n1 != null) n1.InvalidateVisual(); } }
        Thickness thickness;
        CornerRadius cornerRadius;
        /// <summary>
        /// border thickness
        /// </summary>
        public Thickness Thickness
        {
            get { return thickness; }
            set
            {
                // The setter rewrites all four text boxes, which raises TextChanged and sets the
                // same values again. This ends because TextChanged stores the parsed number and
                // calls ValidateDate, which writes the same text back.
                thickness = value;
                if (n1 != null) n1.BorderThickness = thickness;
                // The null checks cover calls made before InitializeComponent has created the text
                // boxes.
                if (tTT != null) tTT.Text = value.Top.ToString();
                if (tTL != null) tTL.Text = value.Left.ToString();
                if (tTR != null) tTR.Text = value.Right.ToString();
                if (tTB != null) tTB.Text = value.Bottom.ToString();
            }
        }
        /// <summary>
        /// corner radius for node
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                // Unlike Thickness, this setter invalidates the preview itself, so a radius change
                // shows without waiting for another setter.
                cornerRadius = value;
                if (n1 != null) n1.CornerRadius = cornerRadius;
                if (tCTL != null) tCTL.Text = value.TopLeft.ToString();
                if (tCTR != null) tCTR.Text = value.TopRight.ToString();
                if (tCBL != null) tCBL.Text = value.BottomLeft.ToString();
                if (tCBR != null) tCBR.Text = value.BottomRight.ToString();
                if (n1 != null) n1.InvalidateVisual();
            }
        }
        #endregion
        /// <summary>
        /// default constructor
        /// </summary>
        public NodeStyleDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// ok button event handler. used to get out of the modal dialog box saying we ok it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        /// <summary>
        /// cancel button handler. used to get the cancel 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// refreh the rectangles with the current data
        /// </summary>
        private void ValidateDate()
        {
            // Assigning each property to itself reruns its setter. That pushes the fields to the
            // preview node, the swatches and the text boxes after a handler has changed a field
            // directly.
            Thickness = Thickness;
            BorderClr = BorderClr;
            TextClr = TextClr;
            BackgroundClr = BackgroundClr;
            CornerRadius = CornerRadius;
        }

        /// <summary>
        /// remove all letters from tolerance textboxes so we can only have numbers in it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Checks only the typed fragment, usually one character, so digits pass and a minus
            // sign or decimal point is refused. Pasted text does not go through this check.
            int i;
            if (!int.TryParse(e.Text, out i))
                e.Handled = true;      //---> disable the evaluation of newtext
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Colour that starts in the picker. It stays transparent black only if the sender
            // matches none of the three swatches.
            Color toledit = new Color();
            if (sender == rBorder) toledit = border;
            if (sender == rBackground) toledit = background;
            if (sender == rForeGround) toledit = text;
            // Uses the Windows Forms colour picker, so the colour is copied channel by channel
            // between the System.Drawing and WPF colour types.
            System.Windows.Forms.ColorDialog dlgColors = new System.Windows.Forms.ColorDialog();
            dlgColors.Color = System.Drawing.Color.FromArgb(toledit.A, toledit.R, toledit.G, toledit.B);
            if (dlgColors.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Color newclr = new Color();
                newclr.A = dlgColors.Color.A;
                newclr.B = dlgColors.Color.B;
                newclr.R = dlgColors.Color.R;
                newclr.G = dlgColors.Color.G;
                if (sender == rBorder) BorderClr = newclr;
                if (sender == rBackground) BackgroundClr = newclr;
                if (sender == rForeGround) TextClr = newclr;
            }
        }
        /// <summary>
        /// load the node we bind to the screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Built here rather than in the constructor so properties set by the caller before
            // ShowDialog are stored and then applied to the preview by ValidateDate.
            n1 = new DesignerItem("Preview");
            ValidateDate();
            TestCanvas.RootNode = n1;
            TestCanvas.Arrange();
        }
        /// <summary>
        /// if press enter then save it this way
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the box now. Text that does not parse leaves the stored value as it
            // was.
            if (e.Key == Key.Return)
            {
                int i;
                // Edits go straight to the backing fields because Thickness and CornerRadius are
                // structs returned by value. ValidateDate then pushes them out.
                if (!int.TryParse(((TextBox)sender).Text, out i))
                    return;
                if (sender == tCTL) cornerRadius.TopLeft = i;
                if (sender == tCTR) cornerRadius.TopRight = i;
                if (sender == tCBL) cornerRadius.BottomLeft = i;
                if (sender == tCBR) cornerRadius.BottomRight = i;
                if (sender == tTL) thickness.Left = i;
                if (sender == tTT) thickness.Top = i;
                if (sender == tTR) thickness.Right = i;
                if (sender == tTB) thickness.Bottom = i;
                ValidateDate();
            }
        }
        /// <summary>
        /// ok once the data is loaded save it this way and validate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            int i;
            // Same commit as on Enter, for when the user tabs or clicks away.
            if (int.TryParse(((TextBox)sender).Text, out i))
            {
                if (sender == tCTL) cornerRadius.TopLeft = i;
                if (sender == tCTR) cornerRadius.TopRight = i;
                if (sender == tCBL) cornerRadius.BottomLeft = i;
                if (sender == tCBR) cornerRadius.BottomRight = i;
                if (sender == tTL) thickness.Left = i;
                if (sender == tTT) thickness.Top = i;
                if (sender == tTR) thickness.Right = i;
                if (sender == tTB) thickness.Bottom = i;
                ValidateDate();
            }
        }
        /// <summary>
        /// save text changed data when the entry is ok.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int i;
            // Commits on each edit that parses, so the preview updates while typing. An empty or
            // non-numeric box keeps the last good value.
            if (int.TryParse(((TextBox)sender).Text, out i))
            {
                if (sender == tCTL) cornerRadius.TopLeft = i;
                if (sender == tCTR) cornerRadius.TopRight = i;
                if (sender == tCBL) cornerRadius.BottomLeft = i;
                if (sender == tCBR) cornerRadius.BottomRight = i;
                if (sender == tTL) thickness.Left = i;
                if (sender == tTT) thickness.Top = i;
                if (sender == tTR) thickness.Right = i;
                if (sender == tTB) thickness.Bottom = i;
                ValidateDate();
            }
        }
    }
}
