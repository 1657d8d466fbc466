/*
 * Hosts a mind map on a canvas: DesignerItem nodes form a tree under RootNode, and every node not
 * hidden below a collapsed parent is also a canvas child. Adding and removing items keeps tree and
 * canvas in step. A LayoutArranger places the nodes, and Rearange shifts the tree back inside a 40
 * px margin. OnRender walks the tree and draws an edge from each parent centre to each child
 * centre. A selection list and a saved copy of it track the selected nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using MindMapDesigner.Adorners;
using System.Windows.Markup;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Threading;


namespace MindMapDesigner
{
    public class MindMapContainer : Canvas
    {
        /// <summary>
        /// Created in the constructor with this container and used by Arrange.
        /// </summary>
        LayoutArranger la;//for arranging children

        public event RoutedEventHandler StateChanged
        {
            add { AddHandler(StateChangedEvent, value); }
            remove { RemoveHandler(StateChangedEvent, value); }
        }

        /// <summary>
        /// Setting the root clears the canvas first, so assigning a new map replaces every node
        /// shown; assigning null leaves the canvas empty. Another root than the one shown drops
        /// the selection, whose nodes are no longer on the canvas.
        /// </summary>
        public DesignerItem RootNode { 
            get { return rootNode; }
            set {
                // Reassigning the same root keeps the selection, although the canvas is still
                // cleared and rebuilt.
                if (value != rootNode)
                    DeselectAll();
                rootNode = value;
                // AddItem then puts the root and its visible descendants back. The root keeps a
                // null parent because AddItem substitutes the root only for other items.
                this.Children.Clear();
                if (rootNode != null)
                    AddItem(rootNode, null);
            }
        }
        public List<DesignerItem> SelectedNodes { get; private set; }
        DesignerItem rootNode;

        /// <summary>
        /// Filled by SaveSelected with the nodes selected then, which RestoreSelected reselects.
        /// </summary>
        List<DesignerItem> ssn;//for SaveSelected and RestoreSelected
        public void DeselectAll()
        {
            foreach (DesignerItem item in SelectedNodes)
            {
                item.IsSelected = false;
            }
            SelectedNodes.Clear();
        }

        public void SelectNode(DesignerItem n)
        {
            n.IsSelected = true;
            // The Contains check keeps each node once, so a node selected again keeps its earlier
            // place and does not become the last selected.
            if(!SelectedNodes.Contains(n))
                SelectedNodes.Add(n);
        }

        public void DeSelectNode(DesignerItem n)
        {
            if (!n.IsSelected) return;
            n.IsSelected = false;
            SelectedNodes.Remove(n);
        }

        /// <summary>
        /// Returns the most recently added selected node. With nothing selected, it selects the
        /// root as a side effect and returns it.
        /// </summary>
        public DesignerItem GetLastSelected()
        {
            if (SelectedNodes.Count > 0)
            {
                return SelectedNodes[SelectedNodes.Count - 1];
            }
            else
            {
                SelectNode(rootNode);
                return rootNode;
            }
        }

        /// <summary>
        /// Shifts the whole tree when any canvas child lies left of x = 40 or above y = 40;
        /// children at 40 or beyond need no move. A minimum of 10 gives a shift of 40, leaving the
        /// leftmost child at 50, while -15 gives 40 - (-15) = 55, bringing it to exactly 40. A
        /// child without Left or Top makes that minimum NaN, and then that axis is not shifted.
        /// </summary>
        public void Rearange()
        {
            double lowestX = 40, lowestY = 40;
            foreach (UIElement item in this.Children)
            {
                lowestX = Math.Min(Canvas.GetLeft(item), lowestX);
                lowestY = Math.Min(Canvas.GetTop(item), lowestY);
            }
            if (lowestX < 40)
                lowestX = 40 - Math.Min(lowestX, 0);
            else
                lowestX = 0;
            if (lowestY < 40)
                lowestY = 40 - Math.Min(lowestY, 0);
            else
                lowestY = 0;
            if (lowestX != 0 || lowestY != 0)
                rootNode.Move(lowestX, lowestY);
            this.InvalidateVisual();
        }
        public static readonly RoutedEvent StateChangedEvent = EventManager.RegisterRoutedEvent("StateChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MindMapContainer));

        public void RaiseStateChangeEvent()
        {
            RoutedEventArgs newArgs = new RoutedEventArgs(MindMapContainer.StateChangedEvent);
            this.RaiseEvent(newArgs);
        }

        /// <summary>
        /// Copies the list rather than keeping a reference, so later selection changes leave the
        /// saved set as it was.
        /// </summary>
        public void SaveSelected()
        {
            ssn.Clear();
            ssn.AddRange(SelectedNodes);
        }
        /// <summary>
        /// Clears the current selection, then reselects the saved nodes in their saved order.
        /// </summary>
        public void RestoreSelected()
        {
            DeselectAll();
            foreach (DesignerItem n in ssn)
            {
                SelectNode(n);
            }
        }

        /// <summary>
        /// The arranger lays out the tree against the container's current rendered size, and
        /// Rearange then pushes it back inside the margin.
        /// </summary>
        public void Arrange()
        {
            this.InvalidateMeasure();
            la.ArrangeMindMap(rootNode, new Size(this.ActualWidth, this.ActualHeight));
            Rearange();
        }

        public MindMapContainer()
        {
            la = new LayoutArranger(this);
            SelectedNodes = new List<DesignerItem>();
            ssn = new List<DesignerItem>();
        }

        /// <summary>
        /// Removes the node and, recursively, all its descendants from the canvas children; the
        /// tree links between them are left as they are.
        /// </summary>
        private void RemoveFromCanvas(DesignerItem Item)
        {
            this.Children.Remove(Item);
            foreach (DesignerItem child in Item.Children)
            {
                RemoveFromCanvas(child);
            }
            this.InvalidateVisual();
        }

        public void RemoveItem(DesignerItem Item)
        {
            // Detaches the node from its parent and clears the parent's HaveChildren when it was
            // the last child. The node's own subtree stays intact, and SelectedNodes is not
            // touched here.
            if (Item.ParentNode != null)
            {
                Item.ParentNode.Children.Remove(Item);
                Item.ParentNode.HaveChildren = (Item.ParentNode.Children.Count != 0);
            }
            RemoveFromCanvas(Item);
        }

        public DesignerItem AddItem(DesignerItem Item, DesignerItem Parent)
        {
            return AddItem(Item, Parent, true);
        }
        public DesignerItem AddItem(DesignerItem Item, DesignerItem Parent, bool AddToParent)
        {
            // Nothing can be added until a root exists. The RootNode setter assigns the field
            // before calling this, so the root itself passes.
            if (RootNode == null) return null;
            // Items without a parent hang under the root, all but the root itself.
            if (Parent == null && Item != RootNode)
                Parent = this.RootNode;

            this.Children.Add(Item);
            // measure desired size for correct position calculations
            this.Measure(new Size(Double.MaxValue, Double.MaxValue));
            
            Item.ParentNode = Parent;

            // X and Y both zero marks an item with no stored position, which is centred using the
            // canvas Width across and ActualHeight down; otherwise the stored X and Y are used.
            if (Item.X == 0 && Item.Y == 0)
            {
                Canvas.SetLeft(Item, (this.Width - Item.DesiredSize.Width) / 2);
                Canvas.SetTop(Item, (this.ActualHeight - Item.DesiredSize.Height) / 2);
            }
            else
            {
                Canvas.SetLeft(Item, Item.X);
                Canvas.SetTop(Item, Item.Y);
            }

            // The recursive calls pass false because those children are already in Item.Children;
            // adding them again would duplicate them in the list being iterated.
            if (Parent != null && AddToParent)
            {
                Parent.Children.Add(Item);
                Parent.HaveChildren = true;
            }
            // Children of a collapsed item stay in the tree but are not put on the canvas.
            if(!Item.Collapsed)
                foreach (DesignerItem child in Item.Children)
                {
                    AddItem(child, Item, false);
                }

            Item.UpdateAdorners(false);
            
            this.InvalidateMeasure();
            Rearange();
            this.InvalidateVisual();
            return Item;
        }

        /// <summary>
        /// Creates a node with the given text under Parent, or under the root when Parent is null,
        /// copies the parent's style to it and lets the layout arranger place it. Returns null and
        /// creates nothing while there is no root.
        /// </summary>
        public DesignerItem AddItem(string Text, DesignerItem Parent)
        {
            if (RootNode == null) return null;
            if (Parent == null)
                Parent = this.RootNode;

            this.InvalidateMeasure();
            
            DesignerItem Item = new DesignerItem(Text);

            // The new item has not been measured yet, so its DesiredSize is zero and it starts at
            // the exact canvas centre before Arrange lays out the map.
            Canvas.SetLeft(Item, this.Width / 2 - Item.DesiredSize.Width / 2);
            Canvas.SetTop(Item, this.Height / 2 - Item.DesiredSize.Height / 2 );
            Item.X = (this.Width / 2 - Item.DesiredSize.Width / 2);
            Item.Y = (this.Height / 2 - Item.DesiredSize.Height / 2 );
           
            this.Children.Add(Item);
            Item.ParentNode = Parent;

            if (Parent != null)
            {
                Parent.Children.Add(Item);
                Parent.HaveChildren = true;
                Parent.CopyStyleTo(Item);
            }
            
            Arrange();
            Item.UpdateAdorners(false);
            this.InvalidateMeasure();
            Rearange();
            this.InvalidateVisual();
            return Item;
        }

        /// <summary>
        /// The last size MeasureOverride returned. The canvas never reports less than this, so it
        /// can grow but never shrinks.
        /// </summary>
        Size oldSize=Size.Empty;

        /// <summary>
        /// Calculates the desired size.
        /// </summary>
        /// <param name="constraint">The constraint.</param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The desired size spans from the origin, or from a negative left or top, to the
            // farthest child edge, plus 80 px. Children from x 40 to 300 give a width of 300 - 0 +
            // 80 = 380; if one of them lies at x = -20, the width becomes 400.
            Size desired = new Size();

            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            foreach (UIElement element in Children)
            {
                double x = Canvas.GetLeft(element);
                double y = Canvas.GetTop(element);
                // Children without a position are counted at 0.
                x = double.IsNaN(x) ? 0 : x;
                y = double.IsNaN(y) ? 0 : y;
                element.Measure(constraint);
                Size elementDesiredSize = element.DesiredSize;

                if (!Double.IsNaN(elementDesiredSize.Width) && !Double.IsNaN(elementDesiredSize.Height))
                {
                    if (minX > x) minX = x;
                    if (minY > y) minY = y;
                    if (maxX < x + elementDesiredSize.Width) maxX = x + elementDesiredSize.Width;
                    if (maxY < y + elementDesiredSize.Height) maxY = y + elementDesiredSize.Height;
                }
            }

            // With no children, maxX stays at double.MinValue, so the Max with 80 yields 80 by 80.
            desired.Width = Math.Max(maxX - Math.Min(minX, 0) + 80, 80);
            desired.Height = Math.Max(maxY - Math.Min(minY, 0) + 80, 80);
            // A canvas once measured 500 wide still reports 500 after its nodes shrink to span
            // 380.
            desired.Width = Math.Max(desired.Width, oldSize.Width);
            desired.Height = Math.Max(desired.Height, oldSize.Height);

            oldSize = desired;

            if (Double.IsInfinity(desired.Width) || Double.IsInfinity(desired.Width))
                return new Size(80, 80);
            else
                return desired;
        }

        /// <summary>
        /// Edges are drawn on the canvas itself, beneath its child elements, so the nodes cover the
        /// line ends at their centres.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            LinkNodes(RootNode, drawingContext);
        }

        /// <summary>
        /// Recurses from the root. A collapsed node draws no edges to its children, and its subtree
        /// is skipped, which matches AddItem keeping those children off the canvas. Each end point
        /// is a node centre: canvas position plus half the desired size.
        /// </summary>
        private void LinkNodes(DesignerItem Node, DrawingContext drawingContext)
        {
            if (Node == null || Node.Collapsed)
                return;
            Point PP = new Point(Canvas.GetLeft(Node) + Node.DesiredSize.Width / 2,
                                    Canvas.GetTop(Node) + Node.DesiredSize.Height / 2);
            foreach (DesignerItem child in Node.Children)
            {
                Point PC = new Point(Canvas.GetLeft(child) + child.DesiredSize.Width / 2,
                                            Canvas.GetTop(child) + child.DesiredSize.Height / 2);
                // The gradient runs across the diagonal of the edge's bounding box, from the
                // child's EdgeColor to the parent's; the pen width comes from the child.
                LinearGradientBrush Brush = new LinearGradientBrush();
                Brush.StartPoint = new Point(0, 0);
                Brush.EndPoint = new Point(1, 1);
                Brush.GradientStops.Add(new GradientStop(child.EdgeColor, 0.0));
                Brush.GradientStops.Add(new GradientStop(Node.EdgeColor, 1.0));
                Pen P = new Pen(Brush, child.EdgeWidth);
                switch (child.EdgeStyle)
                {
                    case EdgeStyle.Linear:
                        DrawLine(drawingContext, PP, PC, P);
                        break;
                    case EdgeStyle.Bezier:
                        DrawBezier(drawingContext, PP, PC, P);
                        break;
                    case EdgeStyle.SharpLinear:
                        DrawSharpLine(drawingContext, PP, PC, P);
                        break;
                    case EdgeStyle.SharpBezier:
                        DrawSharpBezier(drawingContext, PP, PC, P);
                        break;
                    // An unknown style draws nothing for that edge, but the child's subtree is
                    // still visited.
                    default:
                        break;
                }
                
                LinkNodes(child, drawingContext);
            }
        }
        private void DrawLine(DrawingContext drawingContext, Point PP, Point PC, Pen P)
        {
            drawingContext.DrawLine(P, PP, PC);
        }

        /// <summary>
        /// Each control point lies on the horizontal line through the end point it belongs to, so
        /// the curve leaves PP and reaches PC running horizontally. PP (0, 0) and PC (100, 50) give
        /// controls (100, 0) and (0, 50).
        /// </summary>
        private void DrawBezier(DrawingContext drawingContext, Point PP, Point PC, Pen P)
        {
            Point Control1 = new Point(PP.X, PC.Y);
            Point Control2 = new Point(PC.X, PP.Y);
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = PP;
            BezierSegment bezierSegment = new BezierSegment(Control2, Control1, PC, true);
            pathFigure.Segments.Add(bezierSegment);
            pathGeometry.Figures.Add(pathFigure);
            drawingContext.DrawGeometry(new SolidColorBrush(Colors.Transparent), P, pathGeometry);
        }

        /// <summary>
        /// Fans 1 px lines from points stacked vertically at the parent end to the single child
        /// centre, giving a wedge that narrows toward the child. Offsets run from -2T to T in steps
        /// of 1, so a thickness of 2 gives 7 lines at -4 to 2.
        /// </summary>
        private void DrawSharpLine(DrawingContext drawingContext, Point PP, Point PC, Pen P)
        {
            for (double offset = P.Thickness * -2; offset <= P.Thickness; offset++)
            {
                drawingContext.DrawLine(new Pen(P.Brush, 1), new Point(PP.X, PP.Y + offset), PC);
            }
        }

        /// <summary>
        /// Builds the same fan from curves, with offsets running from -2T to 2T; a thickness of 2
        /// gives 9 curves.
        /// </summary>
        private void DrawSharpBezier(DrawingContext drawingContext, Point PP, Point PC, Pen P)
        {
            for (double offset = P.Thickness * -2; offset <= P.Thickness * 2; offset++)
            {
                DrawBezier(drawingContext, new Point(PP.X, PP.Y + offset), PC, new Pen(P.Brush, 1));
            }
        }

        /// <summary>
        /// Removes each selected node and its subtree from its parent and the canvas. Reaching a
        /// node without a parent, such as the root, ends the loop, so the selected nodes after it
        /// stay. The selection list is not cleared here.
        /// </summary>
        public void RemoveSelectedNodes()
        {
            foreach (DesignerItem n in SelectedNodes)
            {
                if (n.ParentNode == null)
                    return;
                RemoveItem(n);
            }
        }

        /// <summary>
        /// Moves canvas children only; the nodes' X and Y properties stay unchanged.
        /// </summary>
        public void TranslateAll(double tx, double ty)
        {
            foreach (UIElement element in Children)
            {
                Canvas.SetLeft(element, Canvas.GetLeft(element)+tx);
                Canvas.SetTop(element, Canvas.GetTop(element)+ty);
            }
        }

        /// <summary>
        /// Returns the bounding box of all canvas children with 20 px added to width and height.
        /// Unlike MeasureOverride, it starts at the leftmost and topmost child, not at the origin.
        /// With no children it returns a 20 by 20 rectangle at double.MaxValue.
        /// </summary>
        public Rect GetRectangle()
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            foreach (UIElement element in Children)
            {
                double x = Canvas.GetLeft(element);
                double y = Canvas.GetTop(element);
                x = double.IsNaN(x) ? 0 : x;
                y = double.IsNaN(y) ? 0 : y;
                element.Measure(new Size(double.MaxValue, double.MaxValue));
                Size elementDesiredSize = element.DesiredSize;

                if (!Double.IsNaN(elementDesiredSize.Width) && !Double.IsNaN(elementDesiredSize.Height))
                {
                    if (minX > x) minX = x;
                    if (minY > y) minY = y;
                    if (maxX < x + elementDesiredSize.Width) maxX = x + elementDesiredSize.Width;
                    if (maxY < y + elementDesiredSize.Height) maxY = y + elementDesiredSize.Height;
                }
            }

            return new Rect(minX, minY, Math.Max(maxX - minX, 0) + 20, Math.Max(maxY - minY, 0) + 20);
        }
    }
}
