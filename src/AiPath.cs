/*
 * Draws editor gizmos for a route. Each child gets a sphere, and consecutive children are joined
 * by lines in child order, without closing the loop. The array is rebuilt on every draw, so edits
 * show at once.
 */
using UnityEngine;

public class AiPath : MonoBehaviour {
	
	public Color RayColor = Color.white;
	private Transform[] pathPoints;
	public float PathPointRadius = 1f;
	
	void OnDrawGizmos()
	{
		Gizmos.color = RayColor;
		pathPoints = new Transform[transform.childCount];
		
		for(int i = 0; i < pathPoints.Length; i++)
		{
			pathPoints[i] = transform.GetChild(i).GetComponent<Transform>();
			Vector3 currentLocation = pathPoints[i].position;
			Gizmos.DrawSphere(currentLocation, PathPointRadius);
			if(i > 0)
			{
				Vector3 previousLocation = pathPoints[i-1].position;
				Gizmos.DrawLine(previousLocation, currentLocation);
			}
		}
	}
}
