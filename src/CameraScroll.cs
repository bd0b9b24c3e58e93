/*
 * Scrolls this object along its own negative x axis each frame at a speed set by a slider, and
 * snaps world x back to 0 once it passes 110.
 */
using UnityEngine;
using UnityEngine.UI;


public class CameraScroll : MonoBehaviour
{

    public Slider speedSlider;
    public float moveSpeed = 0.5f;
 

    void Start()
    {
        
        speedSlider.onValueChanged.AddListener((float value) => { ChangeSpeed(); });

    }

    
    void Update()
    {
        // Multiplying by deltaTime makes moveSpeed a rate in units per second, independent of
        // frame rate.
        transform.Translate(-Vector3.right * (Time.deltaTime * moveSpeed));
        if (transform.position.x > 110)
        {
            transform.position = new Vector3(0, transform.position.y, transform.position.z);
        }
    }

    void ChangeSpeed()
    {
        moveSpeed = speedSlider.value;
    }
}
