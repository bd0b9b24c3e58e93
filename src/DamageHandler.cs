/*
 * Holds a character's health and reacts to damage according to its tag: Player, Pedestrian or
 * Enemy. A drop to zero or below sets the animator's dead flag, plays a hurt clip and schedules a
 * ground blood decal. It then runs the tag's death steps, which notify the mission managers in the
 * City and Mission 3 scenes. Update repeats those steps for health lowered without FncApplyDamage,
 * with isDead making them run once. FncResetHealth reverses the death state for reuse. Scene
 * checks accept either the legacy loadedLevelName or the SceneManager active scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DamageHandler : MonoBehaviour {

	public GameObject CoM;
	public GameObject BloodFx;
	public GameObject BloodOnGround;
	public AudioClip[] HurtSounds;
	public float TotalHealth = 100;
	/// <summary>
	/// CurrentHealth is what damage works on; TotalHealth is what FncResetHealth restores.
	/// </summary>
	public float CurrentHealth = 100;
	
	private float health = 100;
	
	private AudioSource audioSource;
	private bool isDead = false;
	private float bloodTimer = 0;
	
	void OnEnable () {
		
		// Runs on every enable, so a reused character starts with its ground blood hidden.
		if(BloodOnGround)
			BloodOnGround.SetActive(false);
	}

	void Start () {

		audioSource = this.GetComponent<AudioSource>();
	}
	
	public void FncApplyDamage (float damage) {
		
		// Not clamped: 5 health hit for 10 gives −5, and the Player UI receives the int cast of
		// that value.
		CurrentHealth -= damage;
		
		if(this.gameObject.tag == "Player")
			UiManager.Instance.FncPlayerHealth((int)CurrentHealth);
		
		if(CurrentHealth <= 0) {
			// isDead limits the death steps to the first killing hit; later hits on a dead body
			// only lower health and run the enemy alert pass below.
			if(!isDead) {
				isDead = true;
				this.GetComponent<Animator>().SetBool(HashIds.Instance.BoolDead, true);
				// The int form of Random.Range excludes the upper bound, giving indices 0 to
				// Length−1; an empty HurtSounds array makes the index throw.
				int clip = Random.Range(0, HurtSounds.Length);
				audioSource.PlayOneShot(HurtSounds[clip]);
				// CustomTimer counts these 1.5 seconds down in Update before showing the blood
				// decal.
				bloodTimer = 1.5f;
				if(this.gameObject.tag == "Pedestrian") {
					if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
						this.GetComponent<RagdollHandler>().FncDie();
					}
				}
				else if(this.gameObject.tag == "Enemy") {
					this.GetComponent<EnemyHandler>().EyeSight.SetActive(false);
					this.GetComponent<EnemyHandler>().enabled = false;
					if(Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
						MissionManager.Instance.FncEnemyKilled();
					}
					if(Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
						Mission3Manager.Instance.FncEnemyKilled();
					}
				}
				else if(this.gameObject.tag == "Player") {
					if(Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
						// The player's death is reported to the current scene's mission manager
						// before the ragdoll takes over.
						MissionManager.Instance.FncMissionComplete(3, false);
					}
					if(Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
						Mission3Manager.Instance.FncMissionComplete(false);
					}
					this.GetComponent<RagdollHandler>().FncDie();
				}
			}
		}
		else {
			// A hit that leaves health above zero marks the character as alive.
			isDead = false;
			int clip = Random.Range(0, HurtSounds.Length);
			audioSource.PlayOneShot(HurtSounds[clip]);
			if(this.gameObject.tag == "Pedestrian") {
				if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
					// SendMessage reaches any component on this object that has a method with this
					// name.
					this.SendMessage("FncCivilianAnimState", 2);
				}
			}
			if(this.gameObject.tag == "Enemy") {
				if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
					// Hitting a living enemy turns it toward the player, along with every other
					// living enemy.
					this.GetComponent<EnemyHandler>().FncLookAtPlayer();
					GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
					for(int i=0; i<Enemies.Length; i++) {
						// Each Enemy-tagged object needs both DamageHandler and EnemyHandler, or
						// GetComponent returns null and this line throws.
						if(Enemies[i] != this.gameObject && Enemies[i].GetComponent<DamageHandler>().CurrentHealth > 0) {
							Enemies[i].GetComponent<EnemyHandler>().FncLookAtPlayer();
						}
					}
				}
			}
		}
		// This pass runs on every hit to an Enemy, including the killing one, so a death also
		// turns the remaining living enemies toward the player.
		if(this.gameObject.tag == "Enemy") {
			if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
				GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
				for(int i=0; i<Enemies.Length; i++) {
					if(Enemies[i] != this.gameObject && Enemies[i].GetComponent<DamageHandler>().CurrentHealth > 0) {
						Enemies[i].GetComponent<EnemyHandler>().FncLookAtPlayer();
					}
				}
			}
		}
	}
	
	public void FncShowBlood (RaycastHit hit) {

		// Blood spawns only on living targets. BulletHandler calls this before applying damage for
		// player bullets and after it for enemy bullets, so a killing enemy shot shows no blood.
		if(CurrentHealth > 0) {
			GameObject blood = Instantiate(BloodFx, hit.point, hit.transform.rotation);
			Destroy (blood, 2.0f);
		}
	}
	
	/// <summary>
	/// Clears the dead flag in both places, refills health from TotalHealth, and turns an enemy's
	/// AI and EyeSight back on.
	/// </summary>
	public void FncResetHealth () {

		isDead = false;
		this.GetComponent<Animator>().SetBool(HashIds.Instance.BoolDead, false);
		CurrentHealth = TotalHealth;
		if(this.gameObject.tag == "Enemy") {
			this.GetComponent<EnemyHandler>().enabled = true;
			this.GetComponent<EnemyHandler>().EyeSight.SetActive(true);
		}
	}
	
	void Update () {
		
		CustomTimer();
		// Catches health set to zero or below by direct assignment to the public field. It runs
		// the same death steps as FncApplyDamage, except that it notifies no other enemies.
		if(CurrentHealth <= 0 && !isDead) {
			isDead = true;
			this.GetComponent<Animator>().SetBool(HashIds.Instance.BoolDead, true);
			int clip = Random.Range(0, HurtSounds.Length);
			audioSource.PlayOneShot(HurtSounds[clip]);
			bloodTimer = 1.5f;
			if(this.gameObject.tag == "Pedestrian") {
				if(Application.loadedLevelName == "S1_GamePlay City" || Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
					this.GetComponent<RagdollHandler>().FncDie();
				}
			}
			else if(this.gameObject.tag == "Enemy") {
				this.GetComponent<EnemyHandler>().EyeSight.SetActive(false);
				this.GetComponent<EnemyHandler>().enabled = false;
				if(Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
					MissionManager.Instance.FncEnemyKilled();
				}
				if(Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
					Mission3Manager.Instance.FncEnemyKilled();
				}
			}
			else if(this.gameObject.tag == "Player") {
				if(Application.loadedLevelName == "S1_GamePlay City" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay City") {
					MissionManager.Instance.FncMissionComplete(3, false);
				}
				if(Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3") {
					Mission3Manager.Instance.FncMissionComplete(false);
				}
				this.GetComponent<RagdollHandler>().FncDie();
			}
		}
	}
	
	void CustomTimer () { //Pseudo-parallel timer
		
		// A timer at 1.5 takes about 90 frames at 60 fps. On reaching zero it is pinned at 0, so
		// the decal is placed only once per death.
		if(bloodTimer > 0) {
			bloodTimer -= Time.deltaTime;
			if(bloodTimer <= 0) {
				bloodTimer = 0;
				if(BloodOnGround) {
					// Takes CoM's x and z but keeps the decal's own height, so it lands under the
					// body on the ground.
					BloodOnGround.transform.position = new Vector3(CoM.transform.position.x, BloodOnGround.transform.position.y, CoM.transform.position.z);
					BloodOnGround.SetActive(true);
				}
			}
		}
	}
}
