/*
 * Converts Animator state paths and parameter names into integer hashes once, in Awake, and
 * publishes them through the static Instance. Other code can then pass these ints to Animator
 * calls instead of strings. The fields are plain public ints, so anything holding Instance can
 * read them or overwrite them.
 */
using UnityEngine;

public class HashIds : MonoBehaviour 
{
	/// <summary>
	/// Stays null until some HashIds runs Awake, so a read from another script's Awake may still
	/// get null. Each Awake overwrites it, so the last copy to wake is the one published.
	/// </summary>
	public static HashIds Instance = null;

	public int StateEquipBat;
	public int StateBatIdle;

	public int StateEquipPistol;
	public int StatePistolIdle;
	public int StatePistolAimStraight;

	public int StateEquipRifle;
	public int StateRifleIdle;
	public int STateRifleAimStraight;
	public int StateRifleFire;

	public int BoolDead;
	public int BoolCrouch;
	public int BoolGrounded;
	public int BoolAim;
	public int BoolShoot;
	public int BoolSprint;
	public int BoolMountBikeChoper;
	public int BoolMountBikeHeavy;
	public int BoolEquipBat;
	public int BoolEquipPistol;
	public int BoolEquipRifle;
    public int BoolAnimatePickedMoney;

	public int FloatForward;
	public int FloatTurn;
    public int FloatJump;
    public int FloatJumpLeg;

	public int TriggerShoot;
    public int TriggerReload;

	void Awake()
	{
		Instance = this;

		// State hashes use the full path, layer then sub-state machine then state, such as Upper
		// Body, Pistol, PistolOn. Renaming any part of that path in the controller changes the
		// hash, and comparisons against it silently stop matching.
		StateEquipPistol = Animator.StringToHash("Upper Body.Pistol.PistolOn");
		StatePistolIdle = Animator.StringToHash("Upper Body.Pistol.PistolIdle");
		StatePistolAimStraight = Animator.StringToHash("Upper Body.Pistol.PistolAimStraight");

		StateEquipRifle = Animator.StringToHash("Upper Body.AssaultRifle.RifleOn");
		StateRifleIdle = Animator.StringToHash("Upper Body.AssaultRifle.RifleIdle");
		STateRifleAimStraight = Animator.StringToHash("Upper Body.AssaultRifle.RifleAimStraight");
		StateRifleFire = Animator.StringToHash("Upper Body.AssaultRifle.RifleFire");

		// Parameter hashes take only the bare parameter name, and the field name need not match
		// it. For example, BoolGrounded hashes OnGround and BoolShoot hashes Shooting.
		BoolDead = Animator.StringToHash("Dead");
		BoolCrouch = Animator.StringToHash("Crouch");
		BoolGrounded = Animator.StringToHash("OnGround");
		BoolAim = Animator.StringToHash("Aim");
		BoolShoot = Animator.StringToHash("Shooting");
		BoolSprint = Animator.StringToHash("Sprint");
		BoolMountBikeChoper = Animator.StringToHash("MountBikeChoper");
		BoolMountBikeHeavy = Animator.StringToHash("MountBikeHeavy");
		BoolEquipBat = Animator.StringToHash("EquipBat");
		BoolEquipPistol = Animator.StringToHash("EquipPistol");
		BoolEquipRifle = Animator.StringToHash("EquipRifle");
        BoolAnimatePickedMoney = Animator.StringToHash("AnimateMoney");

		FloatForward = Animator.StringToHash("Forward");
		FloatTurn = Animator.StringToHash("Turn");
        FloatJump = Animator.StringToHash("Jump");
        FloatJumpLeg = Animator.StringToHash("JumpLeg");

		// The trigger hashes Shoot, a different string from the bool Shooting, so the two are
		// separate parameters with different hashes.
		TriggerShoot = Animator.StringToHash("Shoot");
        TriggerReload = Animator.StringToHash("Reload");
	}
}
