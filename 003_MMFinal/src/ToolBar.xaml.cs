/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;
 

namespace MMFinal
{
    public partial class ToolBar : System.Windows.Controls.UserControl
    {
        public ToolBar()
        {
            InitializeComponent();
        }
    }


}
