/*
 * Casts one ray of unlimited length along the camera's forward. If it hits a pedestrian or enemy,
 * the DamageHandler on that collider or a parent shows blood at the hit and takes the damage.
 * Ground and building hits get a bullet hole turned to the surface normal.
 */
using UnityEngine;

/// <summary>
/// On the FPS camera: the aimed shot is a ray along the camera.
/// </summary>
public class Raycaster : MonoBehaviour
{
    public void FncFireRaycast(int damage)
    {
        RaycastHit hit;
        if (!Physics.Raycast(transform.position, transform.forward, out hit))
        {
            return;
        }

        if (hit.collider.tag == "Pedestrian" || hit.collider.tag == "Enemy")
        {
            DamageHandler damageHandlerScript = hit.collider.GetComponentInParent<DamageHandler>();
            damageHandlerScript.FncShowBlood(hit);
            damageHandlerScript.FncApplyDamage(damage);
        }
        if (hit.collider.tag == "Ground" || hit.collider.tag == "Building")
        {
            Instantiate(SceneManager.Instance.BulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
        }
    }
}
