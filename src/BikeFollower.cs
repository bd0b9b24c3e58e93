/*
 * Holds this object at its Awake offset from Bike by shifting it by any change each frame. It also
 * copies the bike's rotation, turned 90 degrees about local y.
 */
using UnityEngine;

public class BikeFollower : MonoBehaviour {
	
	public GameObject Bike;
	public Vector3 Pos;
	private Vector3 sphereStartPos;
	private Vector3 startDiffInPos;
	private Vector3 curDiffInPos;
	
	void Awake()
	{
		sphereStartPos = transform.position;
		startDiffInPos = Bike.transform.position - transform.position;
		Pos = startDiffInPos;
	}
	
	void Update () {
		Pos = transform.position;
		curDiffInPos = Bike.transform.position - transform.position;
		if(startDiffInPos != curDiffInPos)
		{
			transform.position = transform.position + curDiffInPos - startDiffInPos;
		}
		transform.rotation = Bike.transform.rotation;
		transform.Rotate(0,90,0);
	}
}
