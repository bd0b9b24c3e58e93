using UnityEngine;

public class Test : MonoBehaviour
{
    private int layerMask1;
    private int layerMask2;

	// Use this for initialization
	void Start ()
    {
        // Bit shift the index of each layer to get a bit mask
        layerMask1 = 1 << 13;
        // The final mask is every layer except 13 and 2, the built-in Ignore Raycast layer.
        layerMask1 = ~layerMask1;
        layerMask2 = 1 << 2;
        layerMask2 = ~layerMask2;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The ray runs along world forward, not the object's facing.
        if (Physics.Raycast(transform.position, Vector3.forward, Mathf.Infinity, layerMask1 & layerMask2))
        {
            Debug.Log("The ray hit the player");
        }
	}
}
