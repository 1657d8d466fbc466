/*
 * Lets the user choose an edge color, width and line style, with a two-node preview on TestCanvas
 * showing the result live. Values given through the Color, LinkHeight and EdgeStyle properties
 * before the window loads are kept in fields and radio buttons. Window_Loaded then builds the
 * preview pair, centers it, pushes those values back into the controls with UpdateValues and
 * applies them with R_Checked. The color picker, Enter in the width box and leaving that box each
 * end in R_Checked, which copies the current values onto both preview nodes and redraws.
 */
namespace MMFinal
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;


    using MindMapDesigner;

    /// <summary>
    /// Interaction logic for EdgeStyleDlg.xaml
    /// </summary>
    public partial class EdgeStyleDlg : Window
    {
        /// <summary>
        /// Preview nodes created in Window_Loaded; until then they are null and R_Checked does
        /// nothing.
        /// </summary>
        DesignerItem n1, n2;
        /// <summary>
        /// Black until a caller or the color picker sets another color.
        /// </summary>
        Color color = Colors.Black;
        /// <summary>
        /// Edge width in whole units; 0 until it is set through LinkHeight or the width box.
        /// </summary>
        int linkHeight;

        public EdgeStyleDlg()
        {
            InitializeComponent();
        }

        void Ok_Click(object sender, RoutedEventArgs e)
        {
            // On a window shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            DialogResult = true;
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public Color Color 
        {
            get { return color; }
            set 
            { 
                color = value;
                // Keeps the swatch in step with the field; the preview nodes are updated only on
                // the next R_Checked.
                rectangle1.Fill = new SolidColorBrush(color);
            }
        }
        public int LinkHeight 
        {
            get { return linkHeight; }
            set 
            {
                linkHeight = value;
                // Writes the box text and reapplies the preview; before Window_Loaded the
                // R_Checked call has no effect because the nodes don't exist yet.
                TextBox1.Text = value.ToString();
                R_Checked(null, null);
            }
        }
        public EdgeStyle EdgeStyle
        {
            get 
            {
                // Reads the choice from the radio buttons, not from a field; if none of rBezier,
                // rSLinear or rSBezier is checked, the result is Linear.
                if (rBezier.IsChecked == true)
                    return EdgeStyle.Bezier;
                else if (rSLinear.IsChecked == true)
                    return EdgeStyle.SharpLinear;
                else if (rSBezier.IsChecked == true)
                    return EdgeStyle.SharpBezier;
                else 
                    return EdgeStyle.Linear;
            }
            set 
            {
                // Checks exactly one button and clears the other three, so the getter's order of
                // tests gives back the same value; a value outside the four cases leaves the
                // buttons as they are.
                switch (value)
                { 
                    case EdgeStyle.Linear:
                        rLinear.IsChecked = true;
                        rBezier.IsChecked = false;
                        rSBezier.IsChecked = false;
                        rSLinear.IsChecked = false;
                        break;
                    case EdgeStyle.Bezier:
                        rLinear.IsChecked = false;
                        rBezier.IsChecked = true;
                        rSBezier.IsChecked = false;
                        rSLinear.IsChecked = false;
                        break;
                    case EdgeStyle.SharpLinear:
                        rLinear.IsChecked = false;
                        rBezier.IsChecked = false;
                        rSBezier.IsChecked = false;
                        rSLinear.IsChecked = true;
                        break;
                    case EdgeStyle.SharpBezier:
                        rLinear.IsChecked = false;
                        rBezier.IsChecked = false;
                        rSBezier.IsChecked = true;
                        rSLinear.IsChecked = false;
                        break;
                }
            }
        }

        private void R_Checked(object sender, RoutedEventArgs e)
        {
            // Calls made before Window_Loaded are ignored; values set in the meantime are applied
            // by the call at the end of Window_Loaded.
            if (n1 != null && n2 != null)
            {
                n1.EdgeColor = color;
                n2.EdgeColor = color;

                n1.EdgeStyle = EdgeStyle;
                n2.EdgeStyle = EdgeStyle;

                n1.EdgeWidth = linkHeight;
                n2.EdgeWidth = linkHeight;

                // Requests a new render so the preview edge is drawn with the new values.
                TestCanvas.InvalidateVisual();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            n1 = new DesignerItem("N1");
            TestCanvas.RootNode = n1;

            n2 = TestCanvas.AddItem("N2", n1);
        
            // Measures with unlimited space so DesiredSize holds each node's natural size before
            // the span is computed.
            TestCanvas.Measure(new Size(double.MaxValue, double.MaxValue));

            double minLeft = Canvas.GetLeft(n1);
            double maxRight = Math.Max(Canvas.GetLeft(n1) + n1.DesiredSize.Width, Canvas.GetLeft(n2) + n2.DesiredSize.Width);

            double canvasWidth = TestCanvas.ActualWidth;

            // Left offset that centers the pair: with canvas width 300, minLeft 10 and maxRight
            // 110 the span is 100, so x is 100 and n1.Move gets 90.
            double x = (canvasWidth - (maxRight - minLeft)) / 2;

            n1.Move(x - minLeft, 0);

            // Reassigns each property to itself to push values stored before loading into the
            // swatch, the radio buttons and the width box.
            UpdateValues();

            R_Checked(null, null);
        }

        private void TextBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int val;
            // Each typed piece must parse as an int, so digits pass and letters, signs or spaces
            // are blocked; this filters typing only, and KeyDown and LostFocus parse the whole
            // text again.
            if (!int.TryParse(e.Text, out val))
                e.Handled = true;
        }

        private void rectangle1_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.ColorDialog clg = new System.Windows.Forms.ColorDialog();
            // Copies all four channels, alpha included, so the picker opens on the current color.
            clg.Color = System.Drawing.Color.FromArgb(this.color.A, this.color.R, this.color.G, this.color.B);
            if (clg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Color c = new Color();
                c.A = clg.Color.A;
                c.B = clg.Color.B;
                c.R = clg.Color.R;
                c.G = clg.Color.G;

                // Sets the field and the swatch as the Color setter would, then applies the new
                // color to the preview.
                color = c;
                
                rectangle1.Fill = new SolidColorBrush(c);
                R_Checked(null, null);
            }
        }

        private void UpdateValues()
        {
            Color = Color;
            EdgeStyle = EdgeStyle;
            // LinkHeight goes last because its setter calls R_Checked, which reads the color and
            // style already set above.
            LinkHeight = LinkHeight;
        }

        private void TextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int val;
                // Text that doesn't parse, such as an empty box or a number too large for int,
                // keeps the previous width, but the preview is still refreshed.
                if (int.TryParse(TextBox1.Text, out val))
                    linkHeight = val;
                R_Checked(null, null);
            }
        }

        private void TextBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            int val;
            // Same rule as Enter in KeyDown, so a width typed and left without pressing Enter is
            // still applied.
            if (int.TryParse(TextBox1.Text, out val))
                linkHeight = val;
            R_Checked(null, null);
        }
    }
}
