/*
 * Attaches and detaches adorners on a DesignerItem, caching its adorner layer on the item; either
 * call swallows any exception.
 */
using System.Windows.Documents;

namespace MindMapDesigner
{
    class AdornerService
    {
        public static void AddAdorner(DesignerItem n, Adorner a)
        {
            try
            {
                if (n.AdornerLayer == null)
                {
                    // GetAdornerLayer returns null when no ancestor provides a layer, and then the
                    // adorner is not added.
                    n.AdornerLayer = AdornerLayer.GetAdornerLayer(n);
                }
                if (n != null && n.AdornerLayer != null)
                {
                    n.AdornerLayer.Add(a);
                }
            }
            catch { }
        }
        public static void RemoveAdorner(DesignerItem n, Adorner a)
        {
            try
            {
                if (n != null && n.AdornerLayer != null)
                {
                    n.AdornerLayer.Remove(a);
                }
            }
            catch { }
        }
    }
}
