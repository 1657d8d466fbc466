/*
 * Lays out a mind map as a tree: the root is centred in the available size, and each topic's
 * children are stacked on its left or right, XOffset away horizontally and YOffset apart
 * vertically. Subtree heights come from the recursive CalculateTotalHeight, which caches them on
 * each item in the TotalHeight and ChildrenTotalHeight attached properties. ArrangeMainTopic
 * centres the root, gathers topics still at (0, 0) into newPresenters and computes heights.
 * ArrangeChildTopics then settles directions for one parent, uses up newPresenters when that
 * parent is the root, and places each child not marked as moved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace MindMapDesigner
{
    public class LayoutArranger : TopicArranger
    {
        /// <summary>
        /// Horizontal gap between a parent's edge and its children, and the vertical gap added
        /// after each stacked child subtree.
        /// </summary>
        const int XOffset = 50;
        const int YOffset = 5;

        /// <summary>
        /// Summed child subtree heights written by CalculateTotalHeight; it is not written for leaf
        /// or collapsed items, so there it keeps its previous value, 0 by default.
        /// </summary>
        public static readonly DependencyProperty ChildrenTotalHeightProperty =
            DependencyProperty.Register("ChildrenTotalHeight", typeof(double), typeof(LayoutArranger));

        static readonly DependencyProperty TotalHeightProperty =
            DependencyProperty.Register("TotalHeight", typeof(double), typeof(LayoutArranger));

        /// <summary>
        /// Topics found at (0, 0) by FindNewTopics; ArrangeMainTopicChildren gives the root's
        /// direct children among them a direction and then empties the list.
        /// </summary>
        readonly List<DesignerItem> newPresenters;

        struct Dimensions
        {
            public readonly double RightHeight;
            public readonly double LeftHeight;
            public Dimensions(double rightHeight, double leftHeight)
            {
                RightHeight = rightHeight;
                LeftHeight = leftHeight;
            }
        }

        public LayoutArranger(MindMapContainer panel)
            : base(panel)
        {
            newPresenters = new List<DesignerItem>();
        }

        /// <summary>
        /// Places one parent's children: each gets a slot as tall as its subtree and is centred in
        /// it, and the left and right stacks are centred on the parent's vertical middle.
        /// </summary>
        protected override void ArrangeChildTopics(DesignerItem parentPresenter)
        {
            parentPresenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
            double width;
            double center;
            // A moved topic takes its direction from the side of its parent's horizontal centre
            // its own centre falls on: X 100 and width 80 give 140, against a parent at X 300 and
            // width 120 giving 360, so Left; a tie gives Right.
            if (parentPresenter.IsMoved)
            {
                width = parentPresenter.DesiredSize.Width;
                // A desired size above 10000, zero or NaN is treated as unusable and replaced by
                // the last arranged size; the same fallback recurs throughout this class.
                if (width > 10000 || width == 0 || Double.IsNaN(width))
                {
                    width = parentPresenter.ActualWidth;
                }
                center = parentPresenter.X + width / 2;
                if (parentPresenter.ParentNode != null)
                {
                    width = parentPresenter.ParentNode.DesiredSize.Width;

                    if (width > 10000 || width == 0 || Double.IsNaN(width))
                    {
                        width = parentPresenter.ParentNode.ActualWidth;
                    }
                    double parentCenter = parentPresenter.ParentNode.X + width / 2;
                    parentPresenter.GrowingDirection = center < parentCenter ? GrowingDirection.Left : GrowingDirection.Right;
                }
            }
            // The root gets per-side sums over its children; any other parent puts its own subtree
            // height on its side and leaves the other side 0.
            var dimensions = parentPresenter.ParentNode == null
                                 ? ArrangeMainTopicChildren(parentPresenter)
                                 : ArrangeTopicChildren(parentPresenter);
            var left = GetLeft(parentPresenter);
            var top = GetTop(parentPresenter);
            parentPresenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
            width = parentPresenter.DesiredSize.Height;
            if (width > 10000 || width == 0 || Double.IsNaN(width))
            {
                width = parentPresenter.ActualHeight;
            }
            var childTopLeft = top + width / 2;
            var childTopRight = top + width / 2;

            // When the children are at least as tall as the whole subtree, each side is lifted by
            // half its own height: a parent at top 100 and height 40 (centre 120) with 60 on the
            // left starts that stack at 90. Otherwise both sides are lifted by half the children
            // total.
            if (GetChildrenTotalHeight(parentPresenter) >= CalculateTotalHeight(parentPresenter))
            {
                childTopLeft -= dimensions.LeftHeight / 2;
                childTopRight -= dimensions.RightHeight / 2;
            }
            else
            {
                childTopLeft -= GetChildrenTotalHeight(parentPresenter) / 2;
                childTopRight -= GetChildrenTotalHeight(parentPresenter) / 2;
            }
            for (int i = 0; i < parentPresenter.Children.Count; i++)
            {
                var child = parentPresenter.Children[i];
                child.Measure(new Size(Double.MaxValue, Double.MaxValue));
                // Topics two or more levels below the root inherit their parent's direction; only
                // the root's direct children keep their own.
                if (child.ParentNode != null && child.ParentNode.ParentNode != null)
                {
                    child.GrowingDirection = child.ParentNode.GrowingDirection;
                }
                Point childPosition;
                switch (child.GrowingDirection)
                {
                    case GrowingDirection.Left:
                        width = child.DesiredSize.Width;
                        if (Double.IsInfinity(width) || width == 0 || Double.IsNaN(width))
                        {
                            width = child.ActualWidth;
                        }
                        // A left child's right edge sits XOffset before the parent's left edge:
                        // left 300 and child width 80 give X 170. Y is the middle of a slot as
                        // tall as the subtree, so a 60-tall slot starting at 90 gives 120, and the
                        // next slot starts at 155.
                        childPosition = new Point(left - XOffset - width, childTopLeft + CalculateTotalHeight(child) / 2);
                        childTopLeft += CalculateTotalHeight(child) + YOffset;
                        break;
                    case GrowingDirection.Right:
                        // A right child starts XOffset past the parent's right edge, so the
                        // parent's width is used here, not the child's.
                        width = parentPresenter.DesiredSize.Width;
                        if (width > 10000 || width == 0 || Double.IsNaN(width))
                        {
                            width = parentPresenter.ActualWidth;
                        }
                        childPosition = new Point(left + width + XOffset, childTopRight + CalculateTotalHeight(child) / 2);
                        childTopRight += CalculateTotalHeight(child) + YOffset;
                        break;
                    default:
                        // Only Left and Right can be placed; any other direction value throws.
                        throw new InvalidOperationException("Invalid GrowingDirection.");
                }

                // Moved children keep their position, but their slot was already counted above, so
                // the siblings after them do not shift up.
                if (!child.IsMoved)
                {
                    var height = child.DesiredSize.Height;
                    if (height > 10000 || height == 0 || Double.IsNaN(height))
                    {
                        height = child.ActualHeight;
                    }

                    child.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    SetLeft(child, childPosition.X);
                    SetTop(child, childPosition.Y - height / 2);
                }
            }

            base.ArrangeChildTopics(parentPresenter);
        }

        /// <summary>
        /// Centres the root unless it was moved: 800×600 with a 120×40 root gives left 340 and top
        /// 280. It then collects new topics and computes each root child's subtree height, filling
        /// the attached height properties.
        /// </summary>
        protected internal override void ArrangeMainTopic(DesignerItem mainTopicPresenter, Size size)
        {
            if (!mainTopicPresenter.IsMoved)
            {
                double width = mainTopicPresenter.DesiredSize.Width;
                if (width > 10000 || width == 0 || Double.IsNaN(width))
                {
                    width = mainTopicPresenter.ActualWidth;
                }
                SetLeft(mainTopicPresenter, (size.Width - width) / 2);

                width = mainTopicPresenter.DesiredSize.Height;
                if (width > 10000 || width == 0 || Double.IsNaN(width))
                {
                    width = mainTopicPresenter.ActualHeight;
                }
                SetTop(mainTopicPresenter, (size.Height - width) / 2);
            }
            // Analyse this presenter
            FindNewTopics(mainTopicPresenter.Children);

            foreach (var child in mainTopicPresenter.Children)
            {
                CalculateTotalHeight(child);
            }
        }

        /// <summary>
        /// Each new topic whose ParentNode has a null Parent takes the direction of the sibling
        /// just before it, or Right when it is first, so siblings [A Left, B new] give B Left. It
        /// then sums subtree heights per side and clears newPresenters.
        /// </summary>
        private Dimensions ArrangeMainTopicChildren(DesignerItem parentPresenter)
        {
            var rightHeight = 0d;
            var leftHeight = 0d;

            foreach (var presenter in newPresenters)
            {
                var parentNode = presenter.ParentNode;
                if (parentNode != null && parentNode.Parent == null)
                {
                    var index = parentNode.Children.IndexOf(presenter);
                    if (index > 0)
                    {
                        presenter.GrowingDirection = parentNode.Children[index - 1].GrowingDirection;
                    }
                    else
                    {
                        presenter.GrowingDirection = GrowingDirection.Right;
                    }
                }
            }
            foreach (var child in parentPresenter.Children)
            {
                child.Measure(new Size(Double.MaxValue, Double.MaxValue));
                if (child.ParentNode != null && child.ParentNode.ParentNode != null)
                {
                    child.GrowingDirection = child.ParentNode.GrowingDirection;
                }
                switch (child.GrowingDirection)
                {
                    case GrowingDirection.Left:
                        leftHeight += CalculateTotalHeight(child);
                        break;
                    case GrowingDirection.Right:
                        rightHeight += CalculateTotalHeight(child);
                        break;
                    default:
                        throw new InvalidOperationException("Invalid GrowingDirection.");
                }
            }
            newPresenters.Clear();
            return new Dimensions(rightHeight, leftHeight);
        }

        /// <summary>
        /// For a non-root parent, topics below the root's children take their parent's direction,
        /// and the parent's own subtree height goes on its side; a direction other than Left or
        /// Right leaves both sides 0.
        /// </summary>
        private static Dimensions ArrangeTopicChildren(DesignerItem parentPresenter)
        {
            parentPresenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
            var rightHeight = 0d;
            var leftHeight = 0d;
            if (parentPresenter.ParentNode != null && parentPresenter.ParentNode.ParentNode != null)
            {
                parentPresenter.GrowingDirection = parentPresenter.ParentNode.GrowingDirection;
            }
            switch (parentPresenter.GrowingDirection)
            {
                case GrowingDirection.Left:
                    leftHeight = CalculateTotalHeight(parentPresenter);
                    break;
                case GrowingDirection.Right:
                    rightHeight = CalculateTotalHeight(parentPresenter);
                    break;
            }
            return new Dimensions(rightHeight, leftHeight);
        }

        /// <summary>
        /// Root children alternate Right, Left, Right by index from 0, and every deeper topic is
        /// set Left; for topics two or more levels down, the arrange methods later replace that
        /// with their parent's direction.
        /// </summary>
        protected override void BalanceMap(DesignerItem presenter)
        {
            if (presenter.ParentNode == null)
            {
                for (int i = 0; i < presenter.Children.Count; i++)
                {
                    var child = presenter.Children[i];
                    child.GrowingDirection = i % 2 == 0 ? GrowingDirection.Right : GrowingDirection.Left;
                    BalanceMap(child);
                }
            }
            else
            {
                foreach (var child in presenter.Children)
                {
                    child.GrowingDirection = GrowingDirection.Left;
                    BalanceMap(child);
                }
            }
        }

        /// <summary>
        /// Returns and caches a subtree's height. A leaf or collapsed topic counts only its own
        /// height. With one child, the result is the larger of that child's subtree and the topic's
        /// own height, with no YOffset. With several, each child adds its subtree plus YOffset, so
        /// 30 and 50 give 35 + 55 = 90, which beats an own height of 40.
        /// </summary>
        private static double CalculateTotalHeight(DesignerItem presenter)
        {
            presenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
            double result = 0d;
            double totalHeight;
            double height;
            if (presenter.Children.Count == 0 || presenter.Collapsed)
            {
                presenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
                totalHeight = presenter.DesiredSize.Height;
                if (totalHeight > 10000 || totalHeight == 0 || Double.IsNaN(totalHeight))
                {
                    totalHeight = presenter.ActualHeight;
                }

                result = totalHeight;
            }
            else if (presenter.Children.Count == 1)
            {
                double childrenHeight = CalculateTotalHeight(presenter.Children[0]);
                SetChildrenTotalHeight(presenter, childrenHeight);
                presenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
                height = presenter.DesiredSize.Height;
                if (height > 10000 || height == 0 || Double.IsNaN(height))
                {
                    height = presenter.ActualHeight;
                }
                result = childrenHeight > height ? childrenHeight : height;
            }
            else if (presenter.Children.Count > 0)
            {
                var childrenHeight = 0d;
                foreach (var child in presenter.Children)
                {
                    childrenHeight += CalculateTotalHeight(child) + YOffset;
                }
                SetChildrenTotalHeight(presenter, childrenHeight);
                presenter.Measure(new Size(Double.MaxValue, Double.MaxValue));
                totalHeight = presenter.DesiredSize.Height;
                if (totalHeight > 10000 || totalHeight == 0 || Double.IsNaN(totalHeight))
                {
                    totalHeight = presenter.ActualHeight;
                }
                result = childrenHeight > totalHeight ? childrenHeight : totalHeight;
            }
            SetTotalHeight(presenter, result);
            return result;
        }

        private void FindNewTopics(IEnumerable<DesignerItem> presenters)
        {
            foreach (var presenter in presenters)
            {
                // A topic still at exactly (0, 0) counts as new; the walk goes depth-first, parent
                // before children, and also enters collapsed topics.
                if (presenter.X == 0 && presenter.Y == 0)
                {
                    newPresenters.Add(presenter);
                }
                if (presenter.Children.Count > 0)
                {
                    FindNewTopics(presenter.Children);
                }
            }
        }

        /// <summary>
        /// Gets the value of the ChildrenTotalHeightProperty.
        /// </summary>
        public static double GetChildrenTotalHeight(DependencyObject element)
        {
            return (double)element.GetValue(ChildrenTotalHeightProperty);
        }

        public static double GetTotalHeight(DependencyObject element)
        {
            return (double)element.GetValue(TotalHeightProperty);
        }

        public static void SetChildrenTotalHeight(DependencyObject element, double value)
        {
            element.SetValue(ChildrenTotalHeightProperty, value);
        }

        public static void SetTotalHeight(DependencyObject element, double value)
        {
            element.SetValue(TotalHeightProperty, value);
        }
    }
}
