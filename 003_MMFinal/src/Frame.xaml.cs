/*
 * Loads the Frame user control's XAML content and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MMFinal
{
    public partial class Frame : UserControl
    {
        public Frame()
        {
            InitializeComponent();
        }
    }
}
