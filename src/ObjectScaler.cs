/*
 * Eases localScale from InitialScale toward FinalScale each frame, restarting from InitialScale
 * whenever the object is enabled. Per-axis flags force the axes that are turned off to zero.
 */
using UnityEngine;

public class ObjectScaler : MonoBehaviour {

	public bool ScaleXAxis = true;
	public bool ScaleYAxis = true;
	public bool ScaleZAxis = true;

	public float ScaleSpeed = 2f;
	public float FadeSpeed = 2f;

	public Vector3 InitialScale = new Vector3 (1f, 1f, 1f);
	public Vector3 FinalScale = new Vector3 (2f, 2f, 2f);

	float scaleXAxis;
	float scaleYAxis;
	float scaleZAxis;

	void OnEnable()
	{
		scaleXAxis = InitialScale.x;
		scaleYAxis = InitialScale.y;
		scaleZAxis = InitialScale.z;

		transform.localScale = new Vector3(scaleXAxis, scaleYAxis, scaleZAxis);
	}

	public void Update()
	{
		// The Lerp factor is ScaleSpeed times deltaTime, so with speed 2 at 60 fps each frame
		// closes about 3.3% of the remaining gap. The scale approaches FinalScale without ever
		// exactly reaching it.
		scaleXAxis = Mathf.Lerp(scaleXAxis, FinalScale.x, ScaleSpeed * Time.deltaTime);
		scaleYAxis = Mathf.Lerp(scaleYAxis, FinalScale.y, ScaleSpeed * Time.deltaTime);
		scaleZAxis = Mathf.Lerp(scaleZAxis, FinalScale.z, ScaleSpeed * Time.deltaTime);

		// Every disabled axis is zeroed.
		if (!ScaleXAxis) {
			// Only the first disabled axis picks the branch. The later branches re-check the
			// remaining flags, so X on with Y and Z off zeroes both of them.
			transform.localScale = new Vector3 (0f, ScaleYAxis ? scaleYAxis : 0, ScaleZAxis ? scaleZAxis : 0);
		} 
		else if (!ScaleYAxis) {
			transform.localScale = new Vector3 (scaleXAxis, 0, ScaleZAxis ? scaleZAxis : 0);
		} 
		else if (!ScaleZAxis) {
			transform.localScale = new Vector3 (scaleXAxis, scaleYAxis, 0);
		} 
		else
			transform.localScale = new Vector3(scaleXAxis, scaleYAxis, scaleZAxis);
	}
}
