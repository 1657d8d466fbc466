/*
 * A drag thumb moves the DesignerItem it gets from its DataContext around its MindMapContainer
 * parent. DragStarted must run first, because it caches the item and the container that the other
 * handlers use. Each DragDelta shifts the item by that step and asks the container to re-measure
 * and redraw. When a drag ends with any net movement, the container rearranges and raises its
 * state change event.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MindMapDesigner
{
	/// <summary>
	/// Thumb for moving an item around on the designer canvas.
	/// </summary>
	public class MoveThumb : Thumb
	{
		DesignerItem designerItem;
		MindMapContainer MindMapContainer;

		/// <summary>
		/// Initialize the MoveThumb
		/// </summary>
		public MoveThumb()
		{
			DragStarted += new DragStartedEventHandler(MoveThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted +=new DragCompletedEventHandler(MoveThumb_DragCompleted);
		}

        void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if ((e.HorizontalChange != 0) || (e.VerticalChange != 0))
            {

                MindMapContainer.Rearange();
                MindMapContainer.RaiseStateChangeEvent();
            }


        }


		void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
		{

			designerItem = this.DataContext as DesignerItem;

            if (designerItem != null)
			{
				this.MindMapContainer = VisualTreeHelper.GetParent(designerItem) as MindMapContainer;
			}
		}

		void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{

            if ((designerItem != null) && (this.MindMapContainer!= null))
			{
                double deltaX = e.HorizontalChange;
                double deltaY = e.VerticalChange;
                // Only a non-zero step marks the item as moved, but a zero step still goes through
                // Move and the invalidation below.
                if ((deltaX!=0)||(deltaY!=0))
                {
                    designerItem.IsMoved = true;
                }
				designerItem.Move(deltaX, deltaY);

                this.MindMapContainer.InvalidateMeasure();
                this.MindMapContainer.InvalidateVisual();
               
                e.Handled = true;
            }
		}

	
	}
}
