/*
 * Plays the rider's mount and dismount animations on a bike and answers that rider's animation
 * events. The animator bool is chosen from the grandparent object's name. Awake records the
 * starting local pose, and EventLeaveBike restores it before PlayerManager is told the player has
 * left.
 */
using UnityEngine;

public class BikeMountPlayerHandler : MonoBehaviour {
	
	private Animator animator;
	private Vector3 pos;
	private Vector3 localPos;
	private Vector3 rotEuler;
	private Quaternion rot;
	private Quaternion localRot;
	private HashIds hash;

	 void Awake () {
		
		animator = this.GetComponent<Animator>();
		pos = this.transform.position;
		rot = this.transform.rotation;
		localPos = this.transform.localPosition;
		localRot = this.transform.localRotation;
		rotEuler = this.transform.rotation.eulerAngles;
	}
	
	void Start () {
		
		hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIds>();
	}
	
	public void FncMountBike () {
		
		// These are independent ifs, so a name with several keywords sets several bools, and a
		// name with none leaves the animator unchanged.
		if(this.transform.parent.parent.name.Contains("Choper"))
			animator.SetBool(hash.BoolMountBikeChoper, true);
		if(this.transform.parent.parent.name.Contains("Dirt"))
			animator.SetBool(hash.BoolMountBikeChoper, true);
		if(this.transform.parent.parent.name.Contains("Heavy"))
			animator.SetBool(hash.BoolMountBikeHeavy, true);
	}
	
	public void FncLeaveBike () {
		
		if(this.transform.parent.parent.name.Contains("Choper"))
			animator.SetBool(hash.BoolMountBikeChoper, false);
		if(this.transform.parent.parent.name.Contains("Dirt"))
			animator.SetBool(hash.BoolMountBikeChoper, false);
		if(this.transform.parent.parent.name.Contains("Heavy"))
			animator.SetBool(hash.BoolMountBikeHeavy, false);
	}
	
	void EventMountBikeStart () {}
	
	/// <summary>
	/// Fired at the end of the mount clip: PlayerManager is told the player is on the bike, then
	/// the mount figure under the first child is hidden.
	/// </summary>
	void EventMountBikeEnd () {
		
		PlayerManager.Instance.FncPlayerIsOnBike();
		this.transform.GetChild(0).gameObject.SetActive(false);
	}
	
	void EventLeaveBike () {
		
		// The pose is reset first so that PlayerFncLeftBike receives the transform at its recorded
		// spot.
		this.transform.localPosition = localPos;
		this.transform.localRotation = localRot;
		PlayerManager.Instance.FncPlayerLeftBike(this.transform);
		this.transform.GetChild(0).gameObject.SetActive(false);
	}
}
