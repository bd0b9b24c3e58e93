/*
 * Pins a driver's hands and feet to IK target transforms, and turns the hands with horizontal
 * touch input while the vehicle controller is enabled. Update rolls the IKPoints/Hands transform
 * about its forward axis and eases it back to its starting rotation when input is near centre.
 * OnAnimatorIK then sets the four limb goals from IKPoints. With IkActive false, every weight is
 * set to zero and the animation alone moves the limbs.
 */
using UnityEngine;

public class CarDriverHandler : MonoBehaviour {

	public bool IkActive;
	public float Sensitivity = 5.0f;
	/// <summary>
	/// Compared with the change in the raw quaternion z component, not with degrees: from a zero
	/// start, z = sin(θ/2), so 0.2 allows about 23 degrees of roll.
	/// </summary>
	public float HandleTurnLimit = 0.2f;
	public IKPointsClass IKPoints;
	
	private Animator animator;
	private EVP.VehicleController vehicleControllerScript;
	private Transform hands;
	private Quaternion startHandsRot;
	private float rotateAmount;
	
	[System.Serializable]
	public class IKPointsClass {
		public Transform RightHand;
		public Transform LeftHand;
		public Transform RightFoot;
		public Transform LeftFoot;
	}
	
	void Awake () {

		animator = this.GetComponent<Animator>();
		hands = this.transform.Find("IKPoints/Hands");
		startHandsRot = hands.transform.localRotation;
		
		vehicleControllerScript = GetComponentInParent<EVP.VehicleController>();
	}

	void Update () {

		if(vehicleControllerScript.enabled) {
			float turnAmount = TouchInputManager.Instance.GetAxis("Horizontal");
			// Input within ±0.2 counts as centred, so small stick noise returns the hands to rest
			// instead of turning them.
			if(turnAmount > 0.2f || turnAmount < -0.2f) {
				// Once past the limit no further rotation is applied in either direction; the
				// hands only move again after the input returns to centre and they ease back.
				if(Mathf.Abs(hands.transform.localRotation.z - startHandsRot.z) < HandleTurnLimit) {
					// A Lerp from 0 with t = 10·deltaTime scales the step by frame time. At 60
					// fps, full input 1 with Sensitivity 5 gives −10 × 0.167 ≈ −1.67 degrees this
					// frame, and t clamps at 1 below 10 fps.
					rotateAmount = Mathf.Lerp(0, -turnAmount * Sensitivity * 2, 10 * Time.deltaTime);
					hands.Rotate(Vector3.forward, rotateAmount);
				}
			}
			else {
				// Closes 5·deltaTime of the remaining gap each frame, about 8% at 60 fps, so the
				// return slows as it nears the start.
				hands.transform.localRotation = Quaternion.Lerp(hands.transform.localRotation, startHandsRot, 5 * Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Snaps back immediately, without the easing used in Update.
	/// </summary>
	public void FncResetHandsRot () {

		hands.transform.localRotation = startHandsRot;
	}

	/// <summary>
	/// Unity calls this on IK passes. The weights are written on every call, so a change to
	/// IkActive takes effect on the next pass.
	/// </summary>
	void OnAnimatorIK () {
		
		//Get out if animator is disabled
		if(!this.GetComponent<Animator>().enabled)
			return;

		if(animator) {
			if(IkActive) {
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
				animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
				animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1);
				
				// Each target is optional; only assigned ones set a goal position and rotation.
				if(IKPoints.RightHand != null) {
					animator.SetIKPosition(AvatarIKGoal.RightHand, IKPoints.RightHand.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand, IKPoints.RightHand.rotation);
				}
				if(IKPoints.LeftHand != null) {
					animator.SetIKPosition(AvatarIKGoal.LeftHand, IKPoints.LeftHand.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand, IKPoints.LeftHand.rotation);
				}
				if(IKPoints.RightFoot != null) {
					animator.SetIKPosition(AvatarIKGoal.RightFoot, IKPoints.RightFoot.position);
					animator.SetIKRotation(AvatarIKGoal.RightFoot, IKPoints.RightFoot.rotation);
				}
				if(IKPoints.LeftFoot != null) {
					animator.SetIKPosition(AvatarIKGoal.LeftFoot, IKPoints.LeftFoot.position);
					animator.SetIKRotation(AvatarIKGoal.LeftFoot, IKPoints.LeftFoot.rotation);
				}
			}
			else {
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 0);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0);
			}
		}
	}
}
