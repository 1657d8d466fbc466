/*
 * Enums choosing a node's growth side, edge drawing style and displayed content.
 */
namespace MindMapDesigner
{
    public enum GrowingDirection { Left, Right };
    public enum EdgeStyle { Linear, Bezier, SharpLinear, SharpBezier };
    public enum ContentType { Video, Text, Image };
}
