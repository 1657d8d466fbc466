/*
 * Base for layout strategies of a MindMapContainer. ArrangeMindMap balances the map and places the
 * main topic only when it is given the root. It then walks the descendants depth-first, measuring
 * each one with unbounded space. Subclasses supply ArrangeMainTopic and may override BalanceMap
 * and ArrangeChildTopics. SetLeft and SetTop keep a node's X and Y equal to its Canvas
 * coordinates.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MindMapDesigner
{
    public abstract class TopicArranger
    {
        private readonly MindMapContainer panel;

        protected TopicArranger(MindMapContainer panel)
        {
            this.panel = panel;
        }

        protected internal abstract void ArrangeMainTopic(DesignerItem mainTopicPresenter, Size size);


        protected virtual void ArrangeChildTopics(DesignerItem parentPresenter)
        {

            if (parentPresenter.Children.Count > 0)
            {
                foreach (DesignerItem presenter in parentPresenter.Children)
                {

                    // Unbounded measuring lets each node report its full desired size.
                    presenter.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    ArrangeChildTopics(presenter);
                }
            }

        }


        public void ArrangeMindMap(DesignerItem presenter, Size size)
        {
            if (presenter.ParentNode == null)
            {
                BalanceMap(presenter);
                ArrangeMainTopic(presenter, size);
            }

            ArrangeChildTopics(presenter);
        }


        public void BalanceMap()
        {
            BalanceMap(panel.RootNode);
        }

        /// <summary>
        /// Does nothing by default; subclasses decide how the children are spread.
        /// </summary>
        protected virtual void BalanceMap(DesignerItem presenter)
        {
        }

        /// <summary>
        /// An unset Canvas coordinate is NaN and is read as 0.
        /// </summary>
        protected static double GetLeft(UIElement element)
        {
            double value = Canvas.GetLeft(element);
            if (!double.IsNaN(value))
                return value;
            return 0;
        }

        protected static double GetTop(UIElement element)
        {
            double value = Canvas.GetTop(element);
            if (!double.IsNaN(value))
                return value;
            return 0;
        }


        protected static void SetLeft(DesignerItem presenter, double value)
        {
            presenter.X = value;
            // X is stored every time, while the attached Canvas value is written only when it
            // differs.
            if (GetLeft(presenter) != value)
                Canvas.SetLeft(presenter, value);
        }


        protected static void SetTop(DesignerItem presenter, double value)
        {
            presenter.Y = value;
            if (GetTop(presenter) != value)
                Canvas.SetTop(presenter, value);

        }
    }
}
