/*
 * Draws editor gizmos for a path point: a small sphere at its own position and an arrow toward
 * each linked point. With no links, only the sphere is drawn.
 */
using UnityEngine;

public class AiPathPoints : MonoBehaviour
{
    public Transform[] LinkedPathPoints;
    public Color RayColor = Color.white;
    public float ArrowLength = 10f;
    public float ArrowHeadLength = 1f;
    public float ArrowHeadAngle = 20f;
    private void OnDrawGizmos()
    {
        Gizmos.color = RayColor;
        Gizmos.DrawSphere(transform.position, .2f);

        for (int i = 0; i < LinkedPathPoints.Length; i++)
        {
            Vector3 direction = (LinkedPathPoints[i].position - transform.position);
            DrawArrow.ForGizmo(transform.position, direction, Color.white, ArrowHeadLength, ArrowHeadAngle);
        }
    }
}
