/*
 * Shows this Text only once its parent RawImage is fully opaque, checking each frame while the
 * Text is not yet active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveWithAdvert : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        if(!GetComponent<Text>().IsActive())
        {
            if(gameObject.GetComponentInParent<RawImage>().color.a >= 1)
            {
                GetComponent<Text>().enabled = true;
            }
            else
            {
                GetComponent<Text>().enabled = false;
            }
        }
	}
}
