/*
 * Checks walking, looking and weapons in the city. City starts a seeded run, enters the city and
 * marks the listed guns as owned. The tests then act through the joystick, touch pad and weapon
 * buttons. Results are read from positions, spawned BulletHandler and ObjectScaler objects,
 * WeaponHandler state, played clips and the animator's layer 1 state.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9-10: walking and looking, weapons.</summary>
public class OnFootTests
{
    [Fact]
    public void JoystickWalksSprintRunsDoubleTapJumpsAndTouchPadTurnsTheView()
    {
        Transform player = City("").transform;
        Transform cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        UnityEngine.UI.Image stamina = GameObject.Find("Img_ArmorFg").GetComponent<UnityEngine.UI.Image>();

        // A 60-unit rightward touch-pad drag turns the flattened camera forward to x above 0.3.
        Play.Drag("Pnl_TouchPad", 60, 0);
        Play.Release("Pnl_TouchPad");
        Vector3 look = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
        Assert.True(look.x > 0.3f);
        Vector3 camStart = cam.position;
        Play.Drag("Joystick", 0, 50);
        Play.Wait(1);
        Play.Release("Joystick");
        // The player's position is used directly as the walked offset, so the test takes the start
        // to be the origin. One second at the joystick's 50-unit forward throw covers 1.6 to 2.2
        // along the view, within 5°. The camera follows within 0.2, and stamina stays full.
        Vector3 walked = player.position;
        Assert.InRange(walked.magnitude, 1.6f, 2.2f);
        Assert.True(Vector3.Angle(walked, look) < 5);
        Assert.True((cam.position - camStart - walked).magnitude < 0.2f);
        Assert.Equal(1f, stamina.fillAmount);

        // The same second with sprint held covers 4.5 to 5.5 and drains the Img_ArmorFg fill to
        // between 0.85 and 0.95.
        Play.Hold("Btn_Sprint");
        Play.Drag("Joystick", 0, 50);
        Play.Wait(1);
        Play.Release("Joystick");
        Play.Release("Btn_Sprint");
        Assert.InRange((player.position - walked).magnitude, 4.5f, 5.5f);
        Assert.InRange(stamina.fillAmount, 0.85f, 0.95f);

        // Two quick sprint taps jump: the player is above 0.5 at 0.3 s and back below 0.05 by 1.8
        // s.
        Play.Click("Btn_Sprint");
        Play.Click("Btn_Sprint");
        Play.Wait(0.3f);
        Assert.True(player.position.y > 0.5f);
        Play.Wait(1.5f);
        Assert.True(player.position.y < 0.05f);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The player starts with only the fist icon. Buying gun 2 for 800 and pressing Btn_Fist draws
    /// the pistol and shows Btn_Aim. A pedestrian 4 ahead of and 1.3 below the bullet spawner loses
    /// one BulletDamage, with one blood effect. Aiming switches to the FpsCamera and hides the
    /// joystick, and a shot with the scope pitched down leaves one bullet hole.
    /// </summary>
    [Fact]
    public void BoughtPistolHurtsAPedestrianAndAimedShotsGoThroughTheScope()
    {
        GameObject player = City("");
        Assert.Equal("RImg_Fist", Icons());
        PlayerPrefs.SetInt("MoneyInBank", 800);
        // Click returns whether the button was there to press, so each step of the purchase is
        // checked.
        foreach (string button in new[] { "Btn_WeaponStore", "Btn_Gun (2)", "Btn_BuyGun", "Btn_HidePnlWeapon", "Btn_Fist" }) Assert.True(Play.Click(button));
        Play.Wait(0.5f);
        Assert.Equal("RImg_Pistol", Icons());
        Assert.NotNull(GameObject.Find("Btn_Aim"));

        // The slot index matches the gun number, so slot 2 holds the pistol.
        EnemyWeapons pistol = player.GetComponent<WeaponHandler>().Weapons[2];
        DamageHandler pedestrian = Object.FindObjectOfType<CivilianAI>().GetComponent<DamageHandler>();
        pedestrian.transform.position = pistol.BulletSpawner.position + new Vector3(0, -1.3f, 4);
        Play.Click("Btn_Fire");
        Assert.Equal(pedestrian.TotalHealth - pistol.BulletDamage, pedestrian.CurrentHealth);
        Assert.Equal(1, Effects("BloodFx"));

        Play.Click("Btn_Aim");
        GameObject scope = GameObject.FindGameObjectWithTag("FpsCamera");
        Assert.False(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().enabled);
        Assert.True(scope.GetComponent<Camera>().enabled);
        Assert.Null(GameObject.Find("Joystick"));
        Play.Drag("Pnl_TouchPad", 0, -300);
        Play.Wait(0.5f);
        Play.Release("Pnl_TouchPad");
        Assert.True(scope.transform.forward.y < -0.5f);
        Play.Click("Btn_Fire");
        Assert.Equal(1, Effects("BulletHole"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Slots 0 and 1 hold the fist and the bat, owned through "1". A pedestrian placed 0.3 ahead of
    /// the weapon and 1.3 down loses exactly one BulletDamage over 0.7 s after one tap. Btn_Fist
    /// then draws the bat for the second round.
    /// </summary>
    [Fact]
    public void FistAndBatTapsHurtAPedestrianStandingInReachOncePerSwing()
    {
        GameObject player = City("1");
        EnemyWeapons[] weapons = player.GetComponent<WeaponHandler>().Weapons;
        DamageHandler pedestrian = Object.FindObjectOfType<CivilianAI>().GetComponent<DamageHandler>();
        foreach (EnemyWeapons melee in new[] { weapons[0], weapons[1] })
        {
            float health = pedestrian.CurrentHealth;
            pedestrian.transform.position = melee.Weapon.transform.position + player.transform.forward * 0.3f + Vector3.down * 1.3f;
            Play.Wait(0.1f);
            Play.Click("Btn_Fire");
            Play.Wait(0.7f);
            Assert.Equal(health - melee.BulletDamage, pedestrian.CurrentHealth);
            Play.Click("Btn_Fist");
        }
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>UiManager.GetNextWeaponId: each weapon button draws the next owned weapon after its own.</summary>
    [Theory]
    [InlineData("3", "Btn_Fist", "Shotgun", "RImg_Shotgun")]
    [InlineData("2,4", "Btn_Fist Btn_Pistol", "Rifle", "RImg_M15")]
    [InlineData("2,4", "Btn_Fist Btn_Pistol Btn_M15", "Fist", "RImg_Fist")]
    [InlineData("1", "Btn_Fist Btn_Bat", "Fist", "RImg_Fist")]
    public void WeaponButtonsSkipGunsNotOwned(string owned, string taps, string weapon, string icon)
    {
        // Rows: owning 3, Fist draws the shotgun. Owning 2 and 4, Fist then Pistol skips unowned 3
        // for the M15 rifle. A further M15 tap wraps back to the fist. Owning only the bat, its
        // button returns to the fist.
        GameObject player = City(owned);
        foreach (string button in taps.Split(' '))
        {
            Play.Click(button);
            Play.Wait(0.5f);
        }
        // Exactly one weapon object is active, and it is the expected one.
        Assert.Equal(new[] { weapon }, System.Array.ConvertAll(System.Array.FindAll(player.GetComponent<WeaponHandler>().Weapons, w => w.Weapon.activeSelf), w => w.Name));
        Assert.Equal(icon, Icons());
        // Btn_Aim exists for every gun and is absent with the fist.
        Assert.Equal(weapon != "Fist", GameObject.Find("Btn_Aim") != null);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Taps fire the pistol (one bullet) and the shotgun (two) ClipSize times; the next tap reloads.</summary>
    [Theory]
    [InlineData("2", 2, 1, "PistolReload")]
    [InlineData("3", 3, 2, "RifleReload")]
    public void FireTapsReloadAfterClipSizeShots(string owned, int slot, int bulletsPerTap, string reload)
    {
        // ClipSize taps spawn ClipSize × bulletsPerTap bullets; with a clip of 5, the shotgun row
        // would expect 10. The extra tap spawns none, plays ReloadSound and puts animator layer 1
        // in the named reload state.
        GameObject player = City(owned);
        FaceTheBuilding();
        Play.Click("Btn_Fist");
        Play.Wait(0.5f);
        EnemyWeapons gun = player.GetComponent<WeaponHandler>().Weapons[slot];
        for (int i = 0; i < gun.ClipSize; i++)
        {
            Play.Click("Btn_Fire");
            Play.Wait(0.3f);
        }
        Assert.Equal(gun.ClipSize * bulletsPerTap, Bullets());
        Play.Click("Btn_Fire");
        Play.Wait(0.3f);
        Assert.Equal(gun.ClipSize * bulletsPerTap, Bullets());
        Assert.Contains(gun.ReloadSound, EngineHost.Played(player.GetComponent<AudioSource>()));
        Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName(reload));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Holding fire with the rifle shoots until released; once the pool's bullets are all out, shots are cancelled with their sound.</summary>
    [Fact]
    public void HeldRifleFiresUntilReleasedAndStopsWhenThePoolIsEmpty()
    {
        // One second of holding fire spawns 8 to 12 bullets, and none follow the release. Two more
        // seconds reach PlayerBulletAmount in all, and the rifle's fire sound has played exactly
        // that many times.
        GameObject player = City("4");
        FaceTheBuilding();
        Play.Click("Btn_Fist");
        Play.Wait(0.5f);
        Play.Hold("Btn_Fire");
        Play.Wait(1);
        Play.Release("Btn_Fire");
        int fired = Bullets();
        Assert.InRange(fired, 8, 12);
        Play.Wait(0.5f);
        Assert.Equal(fired, Bullets());

        Play.Hold("Btn_Fire");
        Play.Wait(2);
        Play.Release("Btn_Fire");
        AudioClip shot = player.GetComponent<WeaponHandler>().Weapons[4].FireSound;
        Assert.Equal(ObjectPooler.Instance.PlayerBulletAmount, Bullets());
        Assert.Equal(ObjectPooler.Instance.PlayerBulletAmount, System.Linq.Enumerable.Count(EngineHost.Played(player.GetComponent<AudioSource>()), c => c == shot));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Leaving the shotgun or the rifle for another weapon clears the rifle flag, so layer 1 goes back to Empty.</summary>
    [Theory]
    [InlineData("3")]
    [InlineData("4")]
    public void LeavingARifleLayerGunEmptiesTheUpperBody(string owned)
    {
        // After drawing the shotgun or rifle, slot 2 is equipped by calling FncEquipWeapon
        // directly rather than through a button.
        GameObject player = City(owned);
        Play.Click("Btn_Fist");
        Play.Wait(0.5f);
        player.GetComponent<WeaponHandler>().FncEquipWeapon(2);
        Play.Wait(0.5f);
        Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName("Empty"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>WeaponHandler.FncAim toggles only from the idle or aimed state, not while drawing or reloading.</summary>
    [Theory]
    [InlineData(0, 0f, 1, false)]
    [InlineData(0, 0.5f, 1, true)]
    [InlineData(0, 0.5f, 2, false)]
    [InlineData(7, 0.5f, 1, false)]
    public void AimOnlyFromIdleOrAimed(int fireTaps, float wait, int aimTaps, bool aiming)
    {
        // Rows: with no wait after drawing, one aim tap is refused; after 0.5 s, one tap aims and
        // two toggle it back off. After seven fire taps, aiming is refused. The scope camera's
        // enabled state must match IsAiming.
        GameObject player = City("2");
        FaceTheBuilding();
        Play.Click("Btn_Fist");
        Play.Wait(wait);
        for (int i = 0; i < fireTaps; i++)
        {
            Play.Click("Btn_Fire");
            Play.Wait(0.3f);
        }
        for (int i = 0; i < aimTaps; i++) Play.Click("Btn_Aim");
        Assert.Equal(aiming, player.GetComponent<WeaponHandler>().IsAiming);
        Assert.Equal(aiming, GameObject.FindGameObjectWithTag("FpsCamera").GetComponent<Camera>().enabled);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The city after its first-run wipe, with the given guns (StateGunN) owned.</summary>
    static GameObject City(string owned)
    {
        // The seed is always 1. RemoveEmptyEntries makes "" own nothing, while "2,4" sets
        // StateGun2 and StateGun4, after the scene check.
        Play.Start(null, 1);
        Play.Click("Btn_GameScene1");
        Play.Wait(1);
        Assert.Equal(global::Scenes.Scene1, Application.loadedLevelName);
        foreach (string gun in owned.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) PlayerPrefs.SetInt("StateGun" + gun, 1);
        return GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>A short walk toward the building (-x), so that shots hit its wall and no passer-by.</summary>
    static void FaceTheBuilding()
    {
        Play.Drag("Joystick", -50, 0);
        Play.Wait(0.5f);
        Play.Release("Joystick");
    }

    /// <summary>
    /// Names of RImg_Weapons' active children in hierarchy order, joined by spaces. With one weapon
    /// drawn this is a single name such as RImg_Pistol.
    /// </summary>
    static string Icons()
    {
        var shown = new System.Collections.Generic.List<string>();
        foreach (Transform icon in GameObject.Find("RImg_Weapons").transform) if (icon.gameObject.activeSelf) shown.Add(icon.name);
        return string.Join(" ", shown);
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so pooled bullets count only while active.
    /// </summary>
    static int Bullets() { return Object.FindObjectsOfType<BulletHandler>().Length; }

    /// <summary>
    /// Prefix match, so that clone names such as BloodFx(Clone) count under BloodFx.
    /// </summary>
    static int Effects(string prefab) { return System.Array.FindAll(Object.FindObjectsOfType<ObjectScaler>(), e => e.name.StartsWith(prefab)).Length; }
}
