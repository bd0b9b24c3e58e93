/*
 * Parks the player inside something else and brings it back. FncActivatePlayer(false, t) slows and
 * hides the character and switches off its physics, scripts and children, and Update then snaps it
 * onto t every frame; FncActivatePlayer(true, t) turns all of that back on. The script list is
 * cached in Start, so Start must run before the first switch.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    #region Variables
    private MonoBehaviour[] monoBehaviours;
    private Transform target;
    private bool isPlayerActive = true;
    #endregion

    void Start()
    {
        monoBehaviours = GetComponents<MonoBehaviour>();
    }

    void Update()
    {
        // Above 1 degree of tilt only the y and w parts of the rotation are kept, which drops
        // pitch and roll so the character stands upright again.
        if (Vector3.Angle(transform.up, Vector3.up) > 1f)
        {
            transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
        }

        if (!isPlayerActive)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }

    #region FncActivatePlayer
    /// <summary>
    /// This function lets us disable the player
    /// It is useful when we are driving a car.
    /// </summary>
    /// <param name="isActive"></param>
    /// <param name="trfm"></param>
    public void FncActivatePlayer(bool isActive, Transform trfm)
    {
        isPlayerActive = isActive;
        target = trfm;

        if (isActive)
        {
            gameObject.SetActive(true);
            GetComponent<Collider>().enabled = true;

            for (int i = 0; i < monoBehaviours.Length; i++)
            {
                monoBehaviours[i].enabled = true;
            }
            for (int j = 0; j < transform.childCount; j++)
            {
                transform.GetChild(j).gameObject.SetActive(true);
            }
            GetComponent<Rigidbody>().useGravity = true;
        }
        else
        {
            GetComponent<Animator>().SetFloat(HashIds.Instance.FloatForward, 0);
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity * 0.1f;
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Collider>().enabled = false;

            for (int i = 0; i < monoBehaviours.Length; i++)
            {
                monoBehaviours[i].enabled = false;
            }
            for (int j = 0; j < transform.childCount; j++)
            {
                transform.GetChild(j).gameObject.SetActive(false);
            }
        }
        // The cached list holds this script too, which the loop above just disabled; re-enabling
        // it keeps Update following the target.
        enabled = true;
    }
    #endregion
}
