/*
 * Activates every direct child when this object awakes; deeper descendants keep their own active
 * flag.
 */
using UnityEngine;

public class ActivateChildren : MonoBehaviour
{
    private void Awake()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            GameObject ourChild = transform.GetChild(i).gameObject;
            ourChild.SetActive(true);
        }
    }
}
