/*
 * Draws editor gizmos for a route: a small sphere at each child and lines joining consecutive
 * children in hierarchy order, with the last point not linked back to the first. pathPoints is
 * rebuilt on every draw.
 */
using UnityEngine;

public class VehicleAiPath : MonoBehaviour
{
    private Transform[] pathPoints;
    public Color RayColor = Color.white;

    void OnDrawGizmos()
    {
        Gizmos.color = RayColor;
        pathPoints = new Transform[transform.childCount];

        for (int i = 0; i < pathPoints.Length; i++)
        {
            //Connect the points
            pathPoints[i] = transform.GetChild(i).GetComponent<Transform>();
            Vector3 curPathPoint = pathPoints[i].position;
            Gizmos.DrawSphere(curPathPoint, 0.2f);

            //Draw Ray 
            if (i > 0)
            {
                Vector3 prevPathPoint = pathPoints[i - 1].position;
                Gizmos.DrawLine(prevPathPoint, curPathPoint);
            }

        }
    }
}
