/*
 * Runs the player's weapon slots: switching weapons in an unequip-then-equip order gated by saved
 * unlock flags and by animator layer 1 states, counting shots against each clip to choose between
 * shoot and reload animations, and placing pooled bullets at each weapon's spawner.
 * equippedWeaponId records the current slot, while isPistolEquipped and isRifleEquipped decide
 * which path FncFireBullet takes. Aiming swaps the main camera for the child FPS camera and hides
 * the joystick. While aiming, Update turns the spawners toward whatever the FPS camera ray hits.
 * Many steps read the current state of animator layer 1, so whether an input does anything depends
 * on the animation playing at that moment.
 */
using CnControls;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityStandardAssets.CrossPlatformInput;

public class WeaponHandler : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// The code indexes slots 0 to 4 directly, so this array needs at least five entries.
    /// </summary>
    public EnemyWeapons[] Weapons;
    public bool ikActive;
    public IKPointsClass IKHandPoints;
    /// <summary>
    /// Update steers the spawners only while this is true. FncAim toggles it, and Aiming sets it.
    /// </summary>
    public bool IsAiming;
    #endregion

    #region Private Variables
    /// <summary>
    /// Weapons slots are 0 fist, 1 bat, 2 pistol, 3 shotgun, 4 rifle, so the rifle is
    /// shotgunId + 1.
    /// </summary>
    private int pistolId = 2;
    private int shotgunId = 3;

    private Animator animator;
    private AudioSource audiosource;
    /// <summary>
    /// Crosshair object, found by name. It is shown only while aiming.
    /// </summary>
    private GameObject imgAim;
    private Transform mainCamera;
    /// <summary>
    /// First child of the "Cube_Aim" child. Its Camera is enabled only while aiming, and it is the
    /// origin of the aim ray in Update.
    /// </summary>
    private Transform fpsCamera;
    /// <summary>
    /// Whichever joystick Start finds. It is hidden while aiming.
    /// </summary>
    private GameObject sensitiveJoystick;

    /// <summary>
    /// Equip helpers skip equipping while this is true, and HideWeapon clears it, so the unequip
    /// step in ChangeWeapon has to run first.
    /// </summary>
    private bool isWeaponEquipped;
    private bool isBatEquipped;
    /// <summary>
    /// Shotgun and rifle both set isRifleEquipped. FncFireBullet then tells them apart by
    /// equippedWeaponId.
    /// </summary>
    private bool isPistolEquipped;
    private bool isRifleEquipped;

    /// <summary>
    /// The counters run one past the clip size before they reset. With ClipSize 6, shots 1 to 6
    /// trigger Shoot, and the 7th resets the counter to 0 and triggers Reload without firing. The
    /// shotgun and the rifle share rifleBulletsFired.
    /// </summary>
    private int pistolBulletsFired;
    private int rifleBulletsFired;

    /// <summary>
    /// Starts at 0 (fist). ChangeWeapon sets it at the end even when the equip helper did nothing.
    /// </summary>
    private int equippedWeaponId;

    /// <summary>
    /// Supplies the animator parameter and state hashes, read from the GameController object.
    /// </summary>
    private HashIds hash;
    private FPSCamera fpsCameraScript;
    #endregion

    #region Monobehaviour Overrides
    private void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
        fpsCamera = transform.Find("Cube_Aim").GetChild(0);
        animator = GetComponent<Animator>();
        audiosource = GetComponent<AudioSource>();
        hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIds>();
        fpsCameraScript = fpsCamera.GetComponentInParent<FPSCamera>();

        // Every weapon starts hidden. Start then shows only slot 0.
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].Weapon.SetActive(false);
        }
        imgAim = GameObject.Find("Img_Aim");
        if (imgAim)
        {
            imgAim.SetActive(false);
        }

        // A spawner left unassigned defaults to the first child of its weapon.
        for (int i = 0; i < Weapons.Length; i++)
        {
            if (!Weapons[i].BulletSpawner)
                Weapons[i].BulletSpawner = Weapons[i].Weapon.transform.GetChild(0);
        }
    }
    void Start()
    {
        // Looks up the crosshair again only if the lookup in Awake found nothing.
        if (imgAim == null)
        {
            imgAim = GameObject.Find("Img_Aim");
        }
        if (imgAim)
        {
            imgAim.SetActive(false);
        }
        // Prefers a SensitiveJoystick and otherwise takes the cross-platform Joystick, so one of
        // the two must exist in the scene.
        if (FindObjectOfType<SensitiveJoystick>())
        {
            sensitiveJoystick = FindObjectOfType<SensitiveJoystick>().gameObject;
        }
        else
        {
            sensitiveJoystick = FindObjectOfType<UnityStandardAssets.CrossPlatformInput.Joystick>().gameObject;
        }
        // Shows the fist, matching the initial equippedWeaponId of 0.
        Weapons[0].Weapon.SetActive(true);
    }

    void Update()
    {
        if (IsAiming)
        {
            RaycastHit hit;

            // The ray uses the default layers and unlimited range. A hit on an object tagged
            // "Enemy" turns every spawner to face the hit point. Any other hit, or no hit, copies
            // the camera rotation onto the first child of each weapon.
            if (Physics.Raycast(fpsCamera.position, fpsCamera.forward, out hit))
            {
                if (hit.transform.tag == "Enemy")
                {
                    for (int i = 0; i < Weapons.Length; i++)
                    {
                        Weapons[i].BulletSpawner.LookAt(hit.point);
                    }
                }
                else
                {
                    for (int i = 0; i < Weapons.Length; i++)
                    {
                        // This rotates the first child, which is the same object as BulletSpawner
                        // only when Awake filled the spawner in by default.
                        Weapons[i].Weapon.transform.GetChild(0).rotation = fpsCamera.rotation;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Weapons.Length; i++)
                {
                    Weapons[i].Weapon.transform.GetChild(0).rotation = fpsCamera.rotation;
                }
            }
        }
    }
    #endregion

    #region Unity Callback Functions
    /// <summary>
    /// Covers fist, bat, pistol and shotgun. Fist and bat always trigger Shoot and play the fire
    /// sound of whichever of slots 0 and 1 is active. The pistol and shotgun count shots only in
    /// their idle or aiming layer states.
    /// </summary>
    public void FncShootPistol()
    {
        if (equippedWeaponId == 0 || equippedWeaponId == 1)
        {
            animator.SetTrigger(hash.TriggerShoot);

            if (Weapons[1].Weapon.activeInHierarchy)
            {
                audiosource.PlayOneShot(Weapons[1].FireSound);
            }
            if (Weapons[0].Weapon.activeInHierarchy)
            {
                audiosource.PlayOneShot(Weapons[0].FireSound);
            }
        }

        if (equippedWeaponId == 2)
        {
            // Counting only in these pistol states means that presses made during other animations
            // use no ammo.
            if (animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolIdle ||
                animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolAimStraight)
            {
                pistolBulletsFired++;
                if (pistolBulletsFired <= Weapons[pistolId].ClipSize)
                {
                    animator.SetTrigger(hash.TriggerShoot);
                }
                else
                {
                    pistolBulletsFired = 0;
                    animator.SetTrigger(hash.TriggerReload);
                    audiosource.PlayOneShot(Weapons[pistolId].ReloadSound);
                }
            }
            else
            {
                // In any other pistol state, this triggers Shoot and plays only a slot 0 or slot 1
                // sound, without counting the shot.
                animator.SetTrigger(hash.TriggerShoot);

                if (Weapons[1].Weapon.activeInHierarchy)
                {
                    audiosource.PlayOneShot(Weapons[1].FireSound);
                }
                if (Weapons[0].Weapon.activeInHierarchy)
                {
                    audiosource.PlayOneShot(Weapons[0].FireSound);
                }
            }

        }

        // The shotgun counts against the slot 3 clip but shares the rifleBulletsFired counter with
        // the rifle.
        if (equippedWeaponId == 3)
        {
            if (animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleIdle ||
                animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.STateRifleAimStraight ||
                animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleFire)
            {
                rifleBulletsFired++;
                if (rifleBulletsFired <= Weapons[shotgunId].ClipSize)
                {
                    animator.SetTrigger(hash.TriggerShoot);
                }
                else
                {
                    rifleBulletsFired = 0;
                    animator.SetTrigger(hash.TriggerReload);
                    audiosource.PlayOneShot(Weapons[shotgunId].ReloadSound);
                }
            }
        }
    }
    /// <summary>
    /// Hold-to-fire for slot 4. Each call with true counts one shot and keeps BoolShoot on until
    /// the clip runs out. A call with false clears BoolShoot whatever the equipped slot.
    /// </summary>
    public void FncShootRifle(bool isShooting)
    {
        if (isShooting)
        {
            if (equippedWeaponId == 4)
            {
                if (animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleIdle ||
                animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.STateRifleAimStraight ||
                animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleFire)
                {
                    rifleBulletsFired++;
                    // The rifle is slot shotgunId + 1, which is 4.
                    if (rifleBulletsFired <= Weapons[shotgunId + 1].ClipSize)
                    {
                        animator.SetBool(hash.BoolShoot, true);
                    }
                    else
                    {
                        rifleBulletsFired = 0;
                        animator.SetTrigger(hash.TriggerReload);
                        audiosource.PlayOneShot(Weapons[shotgunId + 1].ReloadSound);
                    }
                }
            }
        }
        else
        {
            animator.SetBool(hash.BoolShoot, false);
        }
    }
    /// <summary>
    /// Toggles aim only from a pistol or rifle idle or aim-straight state, then hands the new value
    /// to Aiming, which also switches the cameras.
    /// </summary>
    public void FncAim()
    {
        if (animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolIdle ||
            animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleIdle ||
            animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolAimStraight ||
            animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.STateRifleAimStraight)
        {
            IsAiming = !IsAiming;
            SceneManager.Instance.IsPlayerAiming = IsAiming;
            animator.SetBool(hash.BoolAim, IsAiming);
            if (imgAim)
            {
                imgAim.SetActive(IsAiming);
            }
            Aiming(IsAiming);
        }
    }
    /// <summary>
    /// SceneManager here is a type with an Instance member, not
    /// UnityEngine.SceneManagement.SceneManager, which FncFireBullet names in full.
    /// </summary>
    private void Aiming(bool aiming)
    {
        IsAiming = aiming;
        SceneManager.Instance.IsPlayerAiming = IsAiming;
        animator.SetBool(hash.BoolAim, IsAiming);
        if (imgAim)
        {
            imgAim.SetActive(IsAiming);
        }
        // Only one of the two cameras is enabled at a time. The FPS camera rotation is reset on
        // entering and on leaving aim.
        if (aiming)
        {
            sensitiveJoystick.SetActive(false);
            fpsCamera.GetComponent<Camera>().enabled = true;
            fpsCameraScript.FncResetRotation();
            mainCamera.GetComponent<Camera>().enabled = false;
        }
        else
        {
            sensitiveJoystick.SetActive(true);
            fpsCamera.GetComponent<Camera>().enabled = false;
            fpsCameraScript.FncResetRotation();
            mainCamera.GetComponent<Camera>().enabled = true;
        }
    }
    private void FncChangeWeapon(int weaponId)
    {
        // Hides every slot and then shows the one requested, leaving exactly one weapon visible.
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].Weapon.SetActive(false);
        }
        Weapons[weaponId].Weapon.SetActive(true);
    }
    /// <summary>
    /// Leaves isPistolEquipped unchanged, so only the next Pistol, Shotgun or Rifle equip resets
    /// it. Leaves aim and falls back to the fist.
    /// </summary>
    private void HideWeapon()
    {
        isWeaponEquipped = false;
        isRifleEquipped = false;

        Aiming(false);

        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].Weapon.SetActive(false);
        }
        Weapons[0].Weapon.SetActive(true);
    }
    public void FncEquipWeapon(int weaponId)
    {
        // While aiming, a call only tries to leave aim and does not switch weapons, so a second
        // call is needed to change weapon.
        if (IsAiming)
        {
            FncAim();
        }
        else
        {
            ChangeWeapon(weaponId);
        }
    }
    public void FncFireBullet()
    {
        // A set isPistolEquipped fires from slot 2. A set isRifleEquipped fires from slot 3 or
        // slot 4 by equippedWeaponId, and the bullet prefab check for both uses slot 3.
        if (isPistolEquipped)
        {
            if (Weapons[pistolId].Bullet)
            {
                BulletFireCommonCode(pistolId);
            }
            else
            {
                print("Please assign bullet prefab.");
            }
        }
        if (isRifleEquipped)
        {
            if (Weapons[shotgunId].Bullet)
            {
                if (equippedWeaponId == 3)
                {
                    BulletFireCommonCode(shotgunId);
                }
                if (equippedWeaponId == 4)
                {
                    BulletFireCommonCode(shotgunId + 1);
                }
            }
            else
            {
                print("Please assign bullet prefab.");
            }
        }

        // Checks the scene name through both the legacy loadedLevelName and the SceneManagement
        // API. In that mission, each other Enemy-tagged object with health above 0 turns toward
        // the player after every shot.
        if (Application.loadedLevelName == "S1_GamePlay Mission 3" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "S1_GamePlay Mission 3")
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for (int i = 0; i < enemies.Length; i++)
            {
                // Every object tagged "Enemy" needs a DamageHandler and an EnemyHandler.
                if (enemies[i] != gameObject && enemies[i].GetComponent<DamageHandler>().CurrentHealth > 0)
                {
                    enemies[i].GetComponent<EnemyHandler>().FncLookAtPlayer();
                }
            }
        }
    }

    private void BulletFireCommonCode(int weaponId)
    {
        Transform bulletSpawn = Weapons[weaponId].BulletSpawner;
        // Takes a bullet from the pool. An empty pool ends the shot without a bullet or a sound.
        GameObject bullet = ObjectPooler.Instance.GetPlayerBullet();
        if (bullet == null)
            return;
        bullet.transform.position = bulletSpawn.position;
        bullet.transform.rotation = bulletSpawn.rotation;
        // The damage comes from the equipped slot, not from the weaponId argument.
        bullet.GetComponent<BulletHandler>().Damage = Weapons[equippedWeaponId].BulletDamage;
        bulletSpawn.GetChild(0).gameObject.SetActive(true);
        // Deactivating and then reactivating the bullet makes Unity run OnEnable again on a reused
        // bullet after its new position is set.
        bullet.SetActive(false);
        bullet.SetActive(true);
        bullet.transform.forward = bulletSpawn.forward;

        // The shotgun adds a second bullet from the same spawner in the same direction. If the
        // pool has no second bullet, the method returns before the fire sound plays.
        if (equippedWeaponId == 3)
        {
            GameObject bullet2 = ObjectPooler.Instance.GetPlayerBullet();
            if (bullet2 == null)
                return;
            bullet2.transform.position = bulletSpawn.position;
            bullet2.transform.rotation = bulletSpawn.rotation;
            bullet2.GetComponent<BulletHandler>().Damage = Weapons[equippedWeaponId].BulletDamage;
            bullet2.SetActive(false);
            bullet2.SetActive(true);
            bullet2.transform.forward = bulletSpawn.forward;
        }

        if (Weapons[weaponId].FireSound)
        {
            audiosource.PlayOneShot(Weapons[weaponId].FireSound);
        }
    }

    private void ResetBullet(float lifeTimeBullet)
    {
    }
    private void OnDisable()
    {
        // Clears BoolShoot so that hold-to-fire does not stay on while this component is disabled.
        FncShootRifle(false);
    }
    #endregion

    #region Custom Functions
    /// <summary>
    /// Runs the unequip helper for the current slot and then the equip helper for the new one. For
    /// example, going from pistol to shotgun calls Pistol(2,false), which clears BoolEquipPistol
    /// and isWeaponEquipped, and then Shotgun(3,true). An id outside 0 to 4 matches no case but is
    /// still stored.
    /// </summary>
    private void ChangeWeapon(int weaponId)
    {
        switch (equippedWeaponId)
        {
            case 0:    // Fist
                isWeaponEquipped = false;
                HideWeapon();
                break;
            case 1:    // Bat
                isWeaponEquipped = false;
                HideWeapon();
                break;
            case 2:   // Pistol
                Pistol(pistolId, false);
                break;
            case 3:   // Shotgun
                Shotgun(shotgunId, false);
                break;
            case 4:   // Rifle
                Rifle(shotgunId + 1, false);
                break;
        }

        switch (weaponId)
        {
            case 0: // Fist
                Fist(weaponId, true);
                break;
            case 1: // Bat
                Bat(weaponId, true);
                break;
            case 2: // Pistol
                Pistol(pistolId, true);
                break;
            case 3: // Shotgun
                Shotgun(shotgunId, true);
                break;
            case 4: // Rifle
                Rifle(shotgunId + 1, true);
                break;
        }

        equippedWeaponId = weaponId;
    }

    private void Fist(int weaponId, bool isEquip)
    {
        if (isEquip)
        {
            // Any layer 1 state other than "Empty" drops both equip bools and hides the weapon
            // before the fist is shown.
            if (!animator.GetCurrentAnimatorStateInfo(1).IsName("Empty"))
            {
                animator.SetBool(hash.BoolEquipPistol, false);
                animator.SetBool(hash.BoolEquipRifle, false);
                HideWeapon();
            }

            if (!isWeaponEquipped)
            {
                isWeaponEquipped = true;
                FncChangeWeapon(weaponId);
            }
        }
        else
        {
            HideWeapon();
        }
    }

    private void Bat(int weaponId, bool isEquip)
    {
        // Each slot from the bat to the rifle needs its "StateGunN" PlayerPrefs key set to 1.
        // GetInt returns 0 for a missing key, so a locked slot does nothing, either on equip or on
        // unequip.
        if (PlayerPrefs.GetInt("StateGun1") == 1)
        {
            if (isEquip)
            {
                if (!isWeaponEquipped)
                {
                    isWeaponEquipped = true;
                    FncChangeWeapon(weaponId);
                }
            }
            else
            {
                if (Weapons[weaponId].Weapon.activeInHierarchy)
                {
                    HideWeapon();
                }
            }
        }
    }

    private void Pistol(int weaponId, bool isEquip)
    {
        if (PlayerPrefs.GetInt("StateGun2") == 1)
        {
            if (isEquip)
            {
                // The pistol equips only from the "Empty" layer state with nothing equipped.
                if (animator.GetCurrentAnimatorStateInfo(1).IsName("Empty") && !isWeaponEquipped)
                {
                    isWeaponEquipped = true;
                    isPistolEquipped = true;
                    isRifleEquipped = false;
                    animator.SetBool(hash.BoolEquipPistol, true);
                    FncChangeWeapon(weaponId);
                }
            }
            else
            {
                animator.SetBool(hash.BoolEquipPistol, false);
                HideWeapon();
            }
        }
    }

    private void Shotgun(int weaponId, bool isEquip)
    {
        if (PlayerPrefs.GetInt("StateGun3") == 1)
        {
            if (isEquip)
            {
                // The shotgun may also equip from pistol idle, and it uses the rifle animator
                // bool.
                if (animator.GetCurrentAnimatorStateInfo(1).IsName("Empty") || animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolIdle)
                {
                    if (!isWeaponEquipped)
                    {
                        isWeaponEquipped = true;
                        isPistolEquipped = false;
                        isRifleEquipped = true;
                        animator.SetBool(hash.BoolEquipRifle, true);
                        FncChangeWeapon(weaponId);
                    }
                }
            }
            else
            {
                animator.SetBool(hash.BoolEquipRifle, false);
                HideWeapon();
            }
        }
    }

    private void Rifle(int weaponId, bool isEquip)
    {
        if (PlayerPrefs.GetInt("StateGun4") == 1)
        {
            if (isEquip)
            {
                if (animator.GetCurrentAnimatorStateInfo(1).IsName("Empty") ||
                    animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StatePistolIdle ||
                    animator.GetCurrentAnimatorStateInfo(1).fullPathHash == hash.StateRifleIdle)
                {
                    if (!isWeaponEquipped)
                    {
                        isWeaponEquipped = true;
                        isPistolEquipped = false;
                        isRifleEquipped = true;
                        animator.SetBool(hash.BoolEquipRifle, true);
                        FncChangeWeapon(weaponId);
                    }
                    else
                    {
                        animator.SetBool(hash.BoolEquipRifle, false);
                        HideWeapon();
                    }

                }
            }
            else
            {
                // Unequipping the rifle also clears the animator aim bool.
                animator.SetBool(hash.BoolAim, false);
                animator.SetBool(hash.BoolEquipRifle, false);
                HideWeapon();
            }
        }
    }
    #endregion

    /// <summary>
    /// Marked serializable so the hand transforms can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class IKPointsClass
    {
        public Transform RightHand;
        public Transform LeftHand;
    }
}
