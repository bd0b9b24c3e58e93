/*
 * Swaps a character for a ragdoll copy, either when a pedestrian is hit by a vehicle or bike
 * moving faster than 5 or when FncDie is called. The copy takes the character's current material,
 * and pedestrians are hidden while their ragdoll is removed after 3 seconds.
 */
using UnityEngine;

public class RagdollHandler : MonoBehaviour
{
    #region Variables
    public GameObject Ragdoll;
    public GameObject Money;
    #endregion

    #region OnCollisionEnter
    private void OnCollisionEnter(Collision other)
    {
        if(this.gameObject.tag == "Pedestrian")
        {
            if(other.transform.GetComponent<EVP.VehicleController>() || other.transform.GetComponent<BikeHandler>())
            {
                if(other.transform.GetComponent<Rigidbody>().velocity.magnitude > 5)
                {
                    SpawnRagdoll();
                }
            }
        }
    }
    #endregion

    #region SpawnRagdoll
    private void SpawnRagdoll()
    {
        if (Ragdoll)
        {
            GameObject localRagdoll = Instantiate(Ragdoll, transform.position, transform.rotation);
            localRagdoll.transform.position = transform.position;
            localRagdoll.transform.rotation = transform.rotation;
            localRagdoll.GetComponentInChildren<Renderer>().material = this.gameObject.GetComponentInChildren<Renderer>().material;

            if (this.gameObject.tag == "Player")
            {
                if (SceneManager.Instance.IsPlayerAiming)
                {
                    GetComponent<WeaponHandler>().FncAim();
                }

                // The flag is read again after FncAim, so the player is hidden in the same call if
                // FncAim turned aiming off.
                if (!SceneManager.Instance.IsPlayerAiming)
                {
                    this.gameObject.SetActive(false);
                }
            }

            if(this.gameObject.tag == "Pedestrian")
            {
                this.gameObject.SetActive(false);
                Destroy(localRagdoll, 3);
            }

            if(Money)
            {
                // Integer Random.Range excludes 5, so 0 is one of five results and money drops
                // four times in five.
                if(Random.Range(0, 5) != 0)
                {
                    // Detaching first lets the money show and stay at this spot even though the
                    // character may already be inactive.
                    Money.transform.parent = null;
                    Money.transform.position = transform.position + new Vector3(0, 0.5f, 0);
                    Money.SetActive(true);
                    Money.GetComponent<ObjectCollect>().FncParent(transform);
                }
            }
        }
    }
    #endregion

    public void FncDie()
    {
        SpawnRagdoll();
    }
}
