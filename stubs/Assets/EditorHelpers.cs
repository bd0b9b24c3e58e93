// Stand-ins for the inspector and gizmo helpers: a separator decoration and an arrow drawn with Gizmos (nothing at run time).
using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
    public SeparatorAttribute(string title) { }
}

public static class DrawArrow
{
    public static void ForGizmo(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength, float arrowHeadAngle)
    {
        Gizmos.color = color;
        Gizmos.DrawLine(pos, pos + direction);
    }
}
