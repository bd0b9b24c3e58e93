using UnityEngine;

public class EnemyHandler : MonoBehaviour
{
    #region Variables

    public GameObject EyeSight;
    public EnemyType1 UnitMovementType;
    public Transform EnemyRoute;
    public Material[] SoldierMaterials;
    public EnemyWeapons[] Weapons;

    [HideInInspector]
    public bool IsAlert;

    [HideInInspector]
    public bool IsAiming;

    [HideInInspector]
    public Vector2 Offset;

    [HideInInspector]
    public float BulletSpread;
    
    [HideInInspector]
    public float bulletShootingDelay;

    [HideInInspector]
    public CharacterControllerClass CharacterControllerClas;

    private GameObject player;
    private Transform bulletSpawner;
    private Vector3 moveDirection;
    private CharacterController characterController;
    private Animator animator;
    private AudioSource audioSource;
    private bool isGrounded;
    private bool isBatEquipped;
    private bool isPistolEquipped;
    private bool isRifleEquipped;
    private float fallVelocity;
    private float bulletDelayCounter;
    private int enemyWarnState;
    private int bulletDamage;

    private HashIds hash;

    public EnemyWeaponType UnitWeaponType = EnemyWeaponType.Pistol;

    public float DistFromTargetWayPoint = 1;
    public float ForwardSpeed = 2;
    public float TurnSpeed = 2;
    #endregion

    #region Awake / Start / Update
    /// <summary>
    /// Awake function is where references to components are set to variables
    /// This functions will run once
    /// </summary>
    private void Awake()
    {
        player = FindObjectOfType<TPSCharacter>().gameObject;
		animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
		hash = FindObjectOfType<HashIds>();
        characterController = GetComponent<CharacterController>();
        EyeSight.SetActive(true);
    }


    /// <summary>
    /// Start function sets up the Enemy weapon for use
    /// it runs once at the beginning of gameplay
    /// The Awake() function must have been finished before this run.
    /// </summary>
    void Start()
    {
        // All three equip flags are cleared first so that only the chosen weapon's flag is left
        // set. Shotgun and Rifle share BoolEquipRifle.
        animator.SetBool(hash.BoolEquipBat, false);
        animator.SetBool(hash.BoolEquipPistol, false);
        animator.SetBool(hash.BoolEquipRifle, false);
        isBatEquipped = false;
        isPistolEquipped = false;
        isRifleEquipped = false;
        // The switch value is used as a direct index into Weapons, so Weapons must hold at least
        // five entries in the order Fist, Bat, Pistol, Shotgun, Rifle.
        switch (UnitWeaponType)
        {
            case EnemyWeaponType.Fist:
                FncChangeWeapon(0);
                break;
            case EnemyWeaponType.Bat:
                animator.SetBool(hash.BoolEquipBat, true);
                isBatEquipped = true;
                FncChangeWeapon(1);
                break;
            case EnemyWeaponType.Pistol:
                animator.SetBool(hash.BoolEquipPistol, true);
                isPistolEquipped = true;
                FncChangeWeapon(2);
                break;
            case EnemyWeaponType.Shotgun:
                animator.SetBool(hash.BoolEquipRifle, true);
                isRifleEquipped = true;
                FncChangeWeapon(3);
                break;
            case EnemyWeaponType.Rifle:
                animator.SetBool(hash.BoolEquipRifle, true);
                isRifleEquipped = true;
                FncChangeWeapon(4);
                break;
        }
    }
    void Update()
    {
        isGrounded = GroundChecking();

        if (!isGrounded)
        {
            // Gravity is applied only while airborne; FallVelocity keeps growing each frame, and
            // nothing shown here resets it on landing.
            CharacterControllerClas.FallVelocity -= 90f * CharacterControllerClas.GravityMult * Time.deltaTime;
            CharacterControllerClas.MoveDirection.y = CharacterControllerClas.FallVelocity;
            characterController.Move(CharacterControllerClas.MoveDirection * CharacterControllerClas.Speed * Time.deltaTime);
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            animator.SetTrigger("Warned");
        }

        // Only state 2 does per-frame work. States 0 and 1 react once, inside FncEnemyWarnState.
        switch (enemyWarnState)
        {
            case Values.EnemyCannotSeePlayer:
                break;
            case Values.EnemyWarned:
                break;
            case Values.EnemySeePlayer:
                UpdatePlayerDetected();
                break;
            default:
                break;
        }
        // This runs every frame, so Start must have set bulletSpawner through FncChangeWeapon
        // first. The player needs a child named "Cube_CenterOfMass" for the spawner to aim at.
        bulletSpawner.transform.LookAt(player.transform.Find("Cube_CenterOfMass"));
    }
    #endregion
    #region BulletFire - Normal
    /// <summary>
    /// This function fires bullet off from the unit
    /// it receives position to instantiate/spawn the bullet
    /// </summary>
    /// <param name="pointOfSpawning"></param>
    private void BulletFireCommonCode(Transform pointOfSpawning)
    {
        // fetch position instance of the bullet spawner
        Transform localSpawnPoint = pointOfSpawning;

        // Get a bullet from the pool
        GameObject localBullet = ObjectPooler.Instance.GetEnemyBullet();

        // Set bullet position from the spawner
        localBullet.transform.position = localSpawnPoint.position;
        localBullet.transform.rotation = localSpawnPoint.rotation;

        // For the bullet spread feature.
        // Get bullet random spread value and position.
        float localBulletSpread = Random.Range(-BulletSpread, BulletSpread);
        
        // The spread and offset are scaled by 0.001 before being added to the spawn direction. For
        // example, a spread of 5 plus an offset x of 2 tilts the forward vector by 0.007 on x.
        localBullet.transform.forward = localSpawnPoint.forward + new Vector3((localBulletSpread + Offset.x), (localBulletSpread + Offset.y), localBulletSpread) * 0.001f;

        // Set current bullet damage.
        localBullet.GetComponent<BulletHandler>().Damage = bulletDamage;

        // Set and play flash VFX from the gun muzzle
        localBullet.SetActive(false);
        // Toggling the bullet off and then on re-runs its OnEnable, even when the pool hands back
        // an object that is already active.
        localBullet.SetActive(true);
        // The first child of the spawn point is the muzzle flash, so every spawner needs at least
        // one child.
        localSpawnPoint.GetChild(0).gameObject.SetActive(true);

        switch (UnitWeaponType)
        {
            case EnemyWeaponType.Fist:
                audioSource.PlayOneShot(Weapons[0].FireSound);
                break;
            case EnemyWeaponType.Bat:
                audioSource.PlayOneShot(Weapons[1].FireSound);
                break;
            case EnemyWeaponType.Pistol:
                audioSource.PlayOneShot(Weapons[2].FireSound);
                break;
            case EnemyWeaponType.Shotgun:
                audioSource.PlayOneShot(Weapons[3].FireSound);
                break;
            case EnemyWeaponType.Rifle:
                audioSource.PlayOneShot(Weapons[4].FireSound);
                break;
            default:
                break;
        }
    }
    #endregion
    #region FncChangeWeapon
    /// <summary>
    /// This function change the weapon
    /// it receives the index of weapon to enable
    /// </summary>
    /// <param name="weaponId"></param>
    private void FncChangeWeapon(int weaponId)
    {
        // disable all of the weapons first
        for (int i = 0; i < Weapons.Length; i++)
        {
            // Every weapon is disabled first so that exactly one weapon stays visible, whatever
            // was shown before.
            Weapons[i].Weapon.SetActive(false);
        }
        // then we can enable the weapons based on the index passed on this function
        Weapons[weaponId].Weapon.SetActive(true);
        // set the current weapon attribute
        bulletDamage = Weapons[weaponId].BulletDamage;
        // The spawner, damage and fire delay all come from the selected weapon, so switching
        // weapons changes all three together.
        bulletSpawner = Weapons[weaponId].BulletSpawner;
        bulletShootingDelay = Weapons[weaponId].BulletShootingDelay;
    }
    #endregion
    #region Player Detection/NoDetection
    /// <summary>
    /// This function runs when there is a detection that the player
    /// was in the enemy's sight
    /// </summary>
    private void PlayerInSight()
    {
        IsAiming = true;
        animator.SetBool(hash.BoolAim, true);

        switch (UnitWeaponType)
        {
            case EnemyWeaponType.Pistol:
                animator.SetTrigger(hash.TriggerShoot);
                break;
            case EnemyWeaponType.Rifle:
                animator.SetBool(hash.BoolShoot, true);
                break;
        }

        // Put this aside from switch statement
        // so that all of the weapons will have this code
        animator.SetTrigger(hash.TriggerShoot);
    }

    /// <summary>
    /// This function runs when there is a no detection that the player
    /// was no longer in the enemy's sight
    /// </summary>
    private void PlayerNotInSight()
    {
        IsAiming = false;
        animator.SetBool(hash.BoolAim, false);

        switch (UnitWeaponType)
        {
            case EnemyWeaponType.Pistol:
                break;
            case EnemyWeaponType.Rifle:
                animator.SetBool(hash.BoolShoot, false);
                break;
        }
    }
    #endregion

    private void UpdatePlayerDetected()
    {
        LookAtPlayer();
        ShootAtPlayer();
    }

    #region LookAtPlayer/ShootAtPlayer
    /// <summary>
    /// This function runs when there is a detection that the player 
    /// was in the enemy's sight
    /// it forces the mesh renderer to look at player
    /// </summary>
    private void LookAtPlayer()
    {
        Vector3 lookPos = player.transform.position;
        // Flattening the target to this unit's height keeps the turn on the horizontal plane, so
        // the enemy never tilts toward a jumping player.
        lookPos.y = transform.position.y;

        var rotationSpeed = TurnSpeed * Time.deltaTime;
        lookPos -= transform.position;

        // The turn is limited to TurnSpeed radians per second, and the zero magnitude delta means
        // only the direction changes.
        var newDir = Vector3.RotateTowards(transform.forward, lookPos, rotationSpeed, 0);
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    /// <summary>
    /// This function runs when there is a detection that the player
    /// was in the enemy's sight
    /// </summary>
    private void ShootAtPlayer()
    {
    }
    #endregion
    #region FncEnemyWarnState
    /// <summary>
    /// This function gets the index of the enemy warn state
    /// then choose what to perform on the enemy such as idle,
    /// semi-alert, or detect player
    /// </summary>
    /// <param name="warnState"></param>
    public void FncEnemyWarnState(int warnState)
    {
        // The state is stored here so that Update keeps running state 2 each frame. The one-time
        // animator reaction happens below.
        enemyWarnState = warnState;

        switch (enemyWarnState)
        {
            case Values.EnemyCannotSeePlayer:
                PlayerNotInSight();
                break;
            case Values.EnemyWarned:
                break;
            case Values.EnemySeePlayer:
                PlayerInSight();
                break;
            default:
                break;
        }
    }
    #endregion
    #region FncEnemyFire
    /// <summary>
    /// This is usually performed by animation event within the
    /// fire animation of the enemy, thus creating the fire synchronousity
    /// because of the animation event
    /// </summary>
    public void FncFireBullet()
    {
        // This counts animation events, not seconds. With a BulletShootingDelay of 3, only every
        // third event fires a bullet.
        bulletDelayCounter++;
        if (bulletDelayCounter >= bulletShootingDelay)
        {
            bulletDelayCounter = 0;
            BulletFireCommonCode(bulletSpawner);
        }

        // Every living enemy other than this one also snaps to face the player whenever this
        // enemy's fire event runs. Each tagged "Enemy" object needs both a DamageHandler and an
        // EnemyHandler.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i] != this.gameObject && enemies[i].GetComponent<DamageHandler>().CurrentHealth > 0)
            {
                enemies[i].GetComponent<EnemyHandler>().FncLookAtPlayer();
            }
        }
    }

    public void FncLookAtPlayer() {
        transform.LookAt(player.transform.position);
    }
    #endregion

    public bool GroundChecking()
    {
        // The Collider check returns false when no Collider component exists, even if the
        // CharacterController reports grounded.
        if (GetComponent<Collider>() && characterController.isGrounded)
        {
            return true;
        }

        return false;
    }

}
