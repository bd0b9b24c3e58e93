/*
 * Fades the bike's engine sound and its two shift particle emitters to zero while the player isn't
 * driving, then switches its own Update off. It also swaps the rider objects when the player
 * mounts or leaves. The rider references are filled in AwakeGetBikers before Awake reads the mount
 * object's handler from BikePlayerMount, so that order must stay.
 */
using UnityEngine;

public class BikeHandler : MonoBehaviour {
	
	public GameObject BikePlayer;
	public GameObject BikePlayerMount;
	public GameObject BikeCivilian;
	public ParticleSystem ShiftParticle1;
	public ParticleSystem ShiftParticle2;
	
	private AudioSource audioSource;
	private BikeMountPlayerHandler bikeMountPlayerHandlerScript;
	
	void Awake () {
		
		audioSource = this.GetComponent<AudioSource>();
		AwakeGetBikers();
		bikeMountPlayerHandlerScript = BikePlayerMount.GetComponent<BikeMountPlayerHandler>();
	}
	
	void AwakeGetBikers () {
		
		// Only references left empty in the Inspector are looked up, under the first child by
		// name; a missing name makes Find return null and the .gameObject access throw.
		if(!BikePlayer)
			BikePlayer = this.transform.GetChild(0).Find("BikePlayer").gameObject;
		if(!BikePlayerMount)
			BikePlayerMount = this.transform.GetChild(0).Find("BikePlayerMount").gameObject;
		if(!BikeCivilian)
			BikeCivilian = this.transform.GetChild(0).Find("BikeCivilian").gameObject;
	}
	
	void Update () {

		if(!SceneManager.Instance.IsPlayerDriving) {
			// Volume falls by a fixed 0.01 per frame, so from 1.0 it reaches zero after about 100
			// frames whatever the frame rate.
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0.0f, 0.01f);
			ShiftParticle1.emissionRate = Mathf.Lerp(ShiftParticle1.emissionRate, 0, Time.deltaTime * 10);
			ShiftParticle2.emissionRate = Mathf.Lerp(ShiftParticle2.emissionRate, 0, Time.deltaTime * 10);
		}
		if(audioSource.volume == 0 && ShiftParticle1.emissionRate == 0 && ShiftParticle2.emissionRate == 0) {
			// With this component disabled Update no longer runs, so nothing here fades again
			// until it is re-enabled.
			this.enabled = false;
		}
	}

	public void FncActivateBikePlayerMount (bool isActive) {
		
		// true starts the mount animation and passes this bike's transform to the player handler;
		// false hides the riding figure and plays the leave animation instead.
		if(isActive) {
			BikePlayerMount.SetActive(true);
			BikePlayerMount.transform.GetChild(0).gameObject.SetActive(true);
			bikeMountPlayerHandlerScript.FncMountBike();
			FindObjectOfType<PlayerHandler>().FncActivatePlayer(false, this.transform);
		}
		else {
			BikePlayer.SetActive(false);
			BikePlayerMount.SetActive(true);
			BikePlayerMount.transform.GetChild(0).gameObject.SetActive(true);
			bikeMountPlayerHandlerScript.FncLeaveBike();
			PlayerManager.Instance.FncGetOffBike(this.transform);
		}
	}
}
