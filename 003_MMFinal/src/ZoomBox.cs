using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MMFinal
{
    /// <summary>
    /// Zoom slider of the status row. ScaleValue is a percentage, 100 being actual size, and it
    /// scales Target through its LayoutTransform.
    /// </summary>
    public class ZoomBox : Slider
    {
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(FrameworkElement), typeof(ZoomBox), new PropertyMetadata(null));

        public ZoomBox()
        {
            Width = 150;
            Minimum = 10;
            Maximum = 400;
            SmallChange = 10;
            Value = 100;
        }

        /// <summary>
        /// The element that is zoomed, the map canvas in Window1.
        /// </summary>
        public FrameworkElement Target
        {
            get { return (FrameworkElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public double ScaleValue
        {
            get { return Value; }
            set { Value = value; }
        }

        public void ZoomIn()
        {
            ScaleValue += SmallChange;
        }

        public void ZoomOut()
        {
            ScaleValue -= SmallChange;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            if (Target != null)
            {
                Target.LayoutTransform = new ScaleTransform(newValue / 100, newValue / 100);
            }
        }
    }
}
