/*
 * Runs the hit test for a fired bullet once each time the object is enabled, then flies the
 * visible bullet forward until its lifetime runs out. At that point the bullet is disabled and put
 * back for reuse. A player bullet uses the FPS camera's raycaster while aiming, and otherwise
 * casts a ray from the bullet itself. An enemy bullet casts a ray and ignores colliders whose tag
 * is listed in IgnoreTags. Character hits go through their DamageHandler, and ground or building
 * hits leave a bullet hole.
 */
using UnityEngine;

public class BulletHandler : MonoBehaviour {

	public BulletTypes BulletType;
	public string[] IgnoreTags;
	public float BulletLifeTime = 5.0f;
	public float MuzzleVelocity = 790.0f;
	public float RayLength = 10.0f;
	public int Damage = 10;
	/// <summary>
	/// Captured once in Awake, so every reset returns the bullet to where it sat when first loaded,
	/// not to where it was fired from.
	/// </summary>
	private Vector3 initialPosition;
	private Vector3 initialVelocity;
	private Vector3 initialDirection;
	private float bulletAge = 0.0f;
	private DamageHandler damageHandlerScript;
	
	public enum BulletTypes {
		PlayerBullet,
		EnemyBullet
	}
	
	void Awake () {

		initialPosition = this.gameObject.transform.position;
	}
	
	void OnEnable () {

		// Damage is settled here by an instant ray; the movement in Update does no hit testing of
		// its own.
		if(BulletType == BulletTypes.PlayerBullet) {
			if(SceneManager.Instance.IsPlayerAiming) {
				SceneManager.Instance.FpsCamera.GetComponent<Raycaster>().FncFireRaycast(Damage);
			}
			else {
				RaycastHit hit;
				if(Physics.Raycast(this.transform.position, this.transform.forward, out hit)) {
					if(hit.collider) {
						if(hit.collider.tag == "Pedestrian" || hit.collider.tag == "Enemy") {
							damageHandlerScript = hit.collider.GetComponentInParent<DamageHandler>();
							damageHandlerScript.FncShowBlood(hit);
							damageHandlerScript.FncApplyDamage(Damage);
						}
						if(hit.collider.tag == "Ground" || hit.collider.tag == "Building") {
							// FromToRotation(up, normal) turns the hole's up axis onto the
							// surface, so on a flat floor with normal (0,1,0) it stays upright.
							Instantiate(SceneManager.Instance.BulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
						}
					}
				}
			}
		}
		RaycastHit hitEnemy;
		if(BulletType == BulletTypes.EnemyBullet) {
			if(Physics.Raycast(this.transform.position, this.transform.forward, out hitEnemy)) {
				// IgnoreTags is consulted only for enemy bullets.
				if(hitEnemy.collider && TagCheck(hitEnemy.collider.tag)) {
					if(hitEnemy.collider.tag == "Player" || hitEnemy.collider.tag == "Pedestrian") {
						damageHandlerScript = hitEnemy.collider.GetComponentInParent<DamageHandler>();
						damageHandlerScript.FncApplyDamage(Damage);
						damageHandlerScript.FncShowBlood(hitEnemy);
					}
					if(hitEnemy.collider.tag == "Ground" || hitEnemy.collider.tag == "Building") {
						Instantiate(SceneManager.Instance.BulletHole, hitEnemy.point, Quaternion.FromToRotation(Vector3.up, hitEnemy.normal));
					}
				}
			}
		}
	}
	
	void Update () {
		
		if(this.gameObject.activeInHierarchy) {
			this.transform.Translate(0, 0, MuzzleVelocity * Time.deltaTime);
			
			bulletAge += Time.deltaTime;
			// With the defaults of 790 units per second and 5 seconds, a bullet travels about 3950
			// units before it resets.
			if(bulletAge >= BulletLifeTime)
				ResetBullet();
		}
	}
	
	void ResetBullet () {
		
		bulletAge = 0.0f;
		this.gameObject.transform.position = initialPosition;
		this.transform.rotation = Quaternion.identity;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// An empty IgnoreTags accepts every tag; any exact match rejects the hit.
	/// </summary>
	bool TagCheck (string tag) {

		for(int i=0; i<IgnoreTags.Length; i++) {
			if(IgnoreTags[i] == tag)
				return false;
		}
		return true;
	}
}
