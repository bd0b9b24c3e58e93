/*
 * Plays missions by steering the player. WalkTo turns a target point into camera-relative joystick
 * drags, DriveTo holds the current vehicle's steer and pedal buttons, and Shoot steps toward a
 * gangster and taps fire. EnterCity, StartMission2InOwnCar and EnterMission3 build on these to
 * reach a mission. The tests then read Play.Screen text, the bank, the arrow target and enemy and
 * health state. Play.Start takes a seed, and some expectations depend on it: with seed 4 the
 * player's car is the selected vehicle for mission 2, and with seed 1 it is not.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>Jobs 17-20 (missions and enemies), 11 (health and death) and Immortal.</summary>
public class MissionTests
{
    #region Playing
    /// <summary>
    /// These properties are read on each use, so they follow a scene change. Arrow is the
    /// directional arrow's current target, which is null when mission 2 has no drop zone.
    /// </summary>
    static GameObject Player { get { return global::SceneManager.Instance.Player; } }
    static GameObject Arrow { get { return global::SceneManager.Instance.DirectionalArrowScript.Target; } }
    static int Bank { get { return PlayerPrefs.GetInt(Names.MoneyInBank); } }

    /// <summary>
    /// Seeded start, then the city, with a two-second wait before any walking.
    /// </summary>
    static void EnterCity(int seed, bool ownsPistol = false)
    {
        Play.Start(null, seed);
        if (ownsPistol)
        {
            // A returning player who bought the pistol.
            PlayerPrefs.SetInt(Names.FirstGameRun, 1);
            PlayerPrefs.SetInt(Names.StateGun2, 1);
        }
        Play.Click("Btn_GameScene1");
        Play.Wait(2);
    }

    /// <summary>Steers the joystick toward (x, z) until there, the scene changes or the controls go; sprints while far.</summary>
    static void WalkTo(float x, float z, bool sprint = false, float near = 0.3f)
    {
        // The loop stops after 600 steps, when the player object is inactive (as on death), or
        // when the scene changes, as when the arrow leads into mission 3's scene.
        string scene = Application.loadedLevelName;
        for (int i = 0; i < 600 && Player.activeInHierarchy && Application.loadedLevelName == scene; i++)
        {
            // Only the horizontal distance counts, so a height difference never keeps the player
            // from coming within near.
            Vector3 to = new Vector3(x, 0, z) - Player.transform.position;
            to.y = 0;
            if (to.magnitude < near) break;
            // Sprint is held only beyond 4 m; closer in, it is released so the last stretch is
            // walked.
            bool run = sprint && to.magnitude > 4;
            if (run && !EngineHost.IsHeld("Btn_Sprint")) Play.Hold("Btn_Sprint");
            if (!run) Play.Release("Btn_Sprint");
            // The direction is projected on the camera's right vector for the joystick x and on
            // its flattened forward for y, each scaled to 50 units. A target straight ahead of the
            // camera gives (0, 50), and one to the right gives (50, 0).
            Transform cam = global::SceneManager.Instance.MainCamera.transform;
            Vector3 dir = to.normalized, forward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
            Play.Release("Joystick");
            // Each step releases and drags again with the new direction. A false return from Drag
            // means the joystick is gone, and walking stops.
            if (!Play.Drag("Joystick", Vector3.Dot(dir, cam.right) * 50, Vector3.Dot(dir, forward) * 50)) break;
            // Waits at most 0.2 s, and less when close: at 0.5 m the wait is 0.5 / 5 = 0.1 s,
            // which limits overshoot near the target.
            Play.Wait(Mathf.Min(0.2f, to.magnitude / 5));
        }
        // Runs on every exit from the loop, so no button stays held into the next action.
        Play.Release("Joystick");
        Play.Release("Btn_Sprint");
    }

    /// <summary>
    /// Uses only x and z; the target's height is ignored.
    /// </summary>
    static void WalkTo(GameObject target, bool sprint = false) { WalkTo(target.transform.position.x, target.transform.position.z, sprint); }

    /// <summary>Holds the pedal and steers toward the target; stopping, it reverses to a halt there, else it drives on through.</summary>
    static void DriveTo(Vector3 target, bool stop)
    {
        // Loops until the player stops driving or 2000 steps of 0.05 s pass.
        Rigidbody car = PlayerManager.Instance.CurrentVehicle.GetComponent<Rigidbody>();
        string steer = null, pedal = null;
        for (int i = 0; i < 2000 && global::SceneManager.Instance.IsPlayerDriving; i++)
        {
            Vector3 to = target - car.transform.position;
            to.y = 0;
            // Forward speed, negative while rolling backwards.
            float speed = Vector3.Dot(car.velocity, car.transform.forward);
            float side = Vector3.Dot(to.normalized, car.transform.right);
            // No steering within 2 m of the target, or while the target lies within ±0.05 of
            // straight ahead along the car's right axis, about 3°.
            string wantSteer = to.magnitude < 2 ? null : side > 0.05f ? "Btn_SteerRight" : side < -0.05f ? "Btn_SteerLeft" : null;
            // When stopping, the race pedal stays on until the remaining distance is within
            // speed²/16 + 1, then Reverse brakes until forward speed is 0.3 or less. At speed 8
            // the switch comes at 64/16 + 1 = 5 m. When not stopping, Race is held throughout.
            string wantPedal = !stop || to.magnitude > speed * speed / 16 + 1 ? "Btn_Race" : speed > 0.3f ? "Btn_Reverse" : null;
            // Buttons change only when the wanted one differs, and the old one is released before
            // the new one is held.
            if (wantSteer != steer) { if (steer != null) Play.Release(steer); if (wantSteer != null) Play.Hold(wantSteer); steer = wantSteer; }
            if (wantPedal != pedal) { if (pedal != null) Play.Release(pedal); if (wantPedal != null) Play.Hold(wantPedal); pedal = wantPedal; }
            // Ends once the car has slowed enough that no pedal is wanted, or, when driving
            // through, within 1 m of the target.
            if (wantPedal == null || (!stop && to.magnitude < 1)) break;
            Play.Wait(0.05f);
        }
        // The buttons are still held during this wait, so a car driving through keeps accelerating
        // for another second, and a stopping car gets half a second to settle.
        Play.Wait(stop ? 0.5f : 1f);
        if (steer != null) Play.Release(steer);
        if (pedal != null) Play.Release(pedal);
    }

    /// <summary>Mission 2 started at its starter, then the player gets into their own car.</summary>
    static GameObject StartMission2InOwnCar(int seed)
    {
        // Walks to the starter at (-6, 6), which must name the mission and show the selected
        // vehicle's image before the start. It then walks to (2.4, -3.5) and takes the car there
        // with Btn_Drive.
        EnterCity(seed);
        WalkTo(-6, 6);
        Assert.Contains("\"VEHICLE DELIVERY\"", Play.Screen());
        Assert.Contains("RImg_MissionObject [" + MissionManager.Instance.SelectedVehicleName + "]", Play.Screen());
        Play.Click("Btn_StartMission");
        WalkTo(2.4f, -3.5f);
        Play.Click("Btn_Drive");
        Play.Wait(2);
        return PlayerManager.Instance.CurrentVehicle;
    }

    /// <summary>Mission 3 from its starter to the gang's scene; returns the player's spot there.</summary>
    static Vector3 EnterMission3(int seed)
    {
        // Enters as a returning pistol owner, starts at (8, -8) and sprints after the arrow.
        // Scene2 must be loaded two seconds later.
        EnterCity(seed, true);
        WalkTo(8, -8);
        Play.Click("Btn_StartMission");
        WalkTo(Arrow, true);
        Play.Wait(2);
        Assert.Equal(global::Scenes.Scene2, Application.loadedLevelName);
        return Player.transform.position;
    }

    /// <summary>
    /// Null when no active object has that name.
    /// </summary>
    static GameObject Gangster(int n) { return GameObject.Find("Gangster (" + n + ")"); }

    /// <summary>Turns toward the gangster with a step, taps fire until it falls, then taps more.</summary>
    static void Shoot(GameObject gangster, int moreTaps = 0)
    {
        // The step goes one metre along the flat direction to the gangster, with a 0.05 m
        // threshold so the walk actually moves.
        Vector3 to = gangster.transform.position - Player.transform.position;
        to.y = 0;
        Vector3 step = Player.transform.position + to.normalized;
        WalkTo(step.x, step.z, false, 0.05f);
        // At most six taps, 0.3 s apart, stopping early once health is 0 or less.
        for (int i = 0; i < 6 && gangster.GetComponent<DamageHandler>().CurrentHealth > 0; i++) { Play.Click("Btn_Fire"); Play.Wait(0.3f); }
        for (int i = 0; i < moreTaps; i++) { Play.Click("Btn_Fire"); Play.Wait(0.3f); }
    }
    #endregion

    #region Jobs
    /// <summary>
    /// The package appears 2 units above the first arrow target. Collecting it deactivates it and
    /// moves the arrow to a different drop object, and reaching that passes the mission with the
    /// bank at 220, 200 above the starting 20. Next Level closes the completion panel, restores
    /// time and reactivates the first mission starter.
    /// </summary>
    [Fact]
    public void Mission1DeliversThePackage()
    {
        EnterCity(1);
        WalkTo(6, 6);
        Assert.Contains("\"PACKAGE DELIVERY\"", Play.Screen());
        Play.Click("Btn_StartMission");
        GameObject package = GameObject.Find("Package"), start = Arrow;
        Assert.Equal(start.transform.position + Vector3.up * 2, package.transform.position);

        WalkTo(package, true);
        Assert.False(package.activeSelf);
        GameObject drop = Arrow;
        Assert.NotSame(start, drop);
        WalkTo(drop, true);
        Play.Wait(0.5f);
        Assert.Contains("\"MISSION PASSED\"", Play.Screen());
        Assert.Equal(220, Bank);

        Play.Click("Btn_NextLevel");
        Play.Wait(3.5f);
        Assert.Null(GameObject.Find("Pnl_MissionComplete"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameObject.Find("MissionStarters").transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// With seed 4 the player's car is the selected vehicle, so the arrow shows. Stopping at it
    /// passes the mission, raises the bank from 20 to 520 and leaves the player on foot and active.
    /// </summary>
    [Fact]
    public void Mission2DeliversTheNamedCar()
    {
        GameObject car = StartMission2InOwnCar(4);
        Assert.Contains(MissionManager.Instance.SelectedVehicleName, car.name);
        Assert.True(Arrow.activeInHierarchy);

        DriveTo(Arrow.transform.position, true);
        Assert.Contains("\"MISSION PASSED\"", Play.Screen());
        Assert.Equal(520, Bank);
        Assert.False(global::SceneManager.Instance.IsPlayerDriving);
        Assert.True(Player.activeInHierarchy);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Exactly one mission environment is active. A duplicated Immortal marker is removed within
    /// one step while the original survives, checked with Unity's bool conversion, which is false
    /// for a destroyed object. After the gang falls and Next Level loads Scene1, the player stands
    /// at the marker's position and the marker is gone.
    /// </summary>
    [Fact]
    public void Mission3WipesOutTheGangAndReturnsToTheSavedSpot()
    {
        EnterMission3(1);
        Assert.Single(System.Array.FindAll(Mission3Manager.Instance.MissionEnvironments, e => e.activeSelf));
        Immortal marker = Object.FindObjectOfType<Immortal>();
        Object.Instantiate(marker.gameObject);
        Play.Wait(Play.Step);
        Assert.Single(Object.FindObjectsOfType<Immortal>());
        Assert.True(marker);
        Vector3 saved = marker.transform.position;

        // Btn_Fist draws the next owned weapon after the fist, which here is the pistol.
        Play.Click("Btn_Fist");
        Play.Wait(0.5f);
        Shoot(Gangster(1));
        Shoot(Gangster(2));
        Play.Wait(2.5f);
        Assert.Contains("\"MISSION PASSED\"", Play.Screen());
        Assert.Equal(1000, Bank);

        Play.Click("Btn_NextLevel");
        Play.Wait(3);
        Assert.Equal(global::Scenes.Scene1, Application.loadedLevelName);
        Assert.Equal(saved, Player.transform.position);
        Assert.False(marker);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EnemiesSeeThePlayerOnlyInTheOpenAndTurnTheirComrades()
    {
        Vector3 o = EnterMission3(1);
        // The eye-sight triggers reach 15 m around each gangster; the wall hides (11.5, 8) from both.
        WalkTo(o.x + 11.5f, o.z + 3.5f);
        WalkTo(o.x + 11.5f, o.z + 8);
        Play.Wait(2);
        Assert.Equal(100, Player.GetComponent<DamageHandler>().CurrentHealth);
        Assert.False(Gangster(2).GetComponent<EnemyHandler>().IsAiming);

        WalkTo(o.x + 15, o.z + 3.5f);
        WalkTo(o.x + 15, o.z + 12);
        Play.Wait(2);
        Assert.True(Gangster(2).GetComponent<EnemyHandler>().IsAiming);
        Assert.False(Gangster(1).GetComponent<EnemyHandler>().IsAiming);
        Assert.InRange(Player.GetComponent<DamageHandler>().CurrentHealth, 1, 99);
        Vector3 toPlayer = Player.transform.position - Gangster(1).transform.position;
        Assert.InRange(Vector3.Angle(Gangster(1).transform.forward, toPlayer), 0, 5);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Standing at o + (0, 8) gets the player shot: the bar reads below 1 after a second, and
    /// within ten seconds the player is deactivated and a ragdoll appears. MISSION FAILED is absent
    /// at 4.5 s and present at 5.5 s, which brackets the five-second delay. After Replay and a
    /// return through the main menu, the player appears at the hospital transform.
    /// </summary>
    [Fact]
    public void DyingInMission3FailsAfterFiveSecondsAndTheCityTakesThePlayerToHospital()
    {
        Vector3 o = EnterMission3(1);
        WalkTo(o.x, o.z + 8);
        Play.Wait(1);
        Assert.Contains("Img_HealthFg fill 0.", Play.Screen());
        for (int i = 0; i < 100 && Player.activeSelf; i++) Play.Wait(0.1f);
        Assert.False(Player.activeSelf);
        Assert.NotNull(GameObject.Find("PlayerRagdoll(Clone)"));
        Assert.Contains("Img_HealthFg fill 0.00", Play.Screen());
        Play.Wait(4.5f);
        Assert.DoesNotContain("MISSION FAILED", Play.Screen());
        Play.Wait(1);
        Assert.Contains("\"MISSION FAILED\"", Play.Screen());

        Play.Click("Btn_ReplayLevel");
        Assert.Null(GameObject.Find("Pnl_MissionComplete"));
        Assert.Equal(1, Time.timeScale);
        Play.Click("Btn_Pause");
        Play.Click("Btn_MainMenu");
        Play.Wait(2);
        Play.Click("Btn_GameScene1");
        Play.Wait(2);
        Assert.Equal(global::SceneManager.Instance.PlayerHospitalTrfm.position, Player.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Starting mission 1 sets the patrolling marine moving while the guard keeps its place and
    /// warn state 0. Walking to (0, -27) raises the patrol's warn state to 2, warns the guard and
    /// costs health. Staying there ends at the hospital with the mission stopped.
    /// </summary>
    [Fact]
    public void MarinesPatrolSpotTheirRangeWarnAndShootThePlayerDownToTheHospital()
    {
        EnterCity(1);
        EnemyMarine patrol = GameObject.Find("Marine (1)").GetComponent<EnemyMarine>();
        EnemyMarine guard = GameObject.Find("Marine (2)").GetComponent<EnemyMarine>();
        Vector3 patrolFrom = patrol.transform.position, guardAt = guard.transform.position;
        WalkTo(6, 6);
        Play.Click("Btn_StartMission");
        Assert.NotEqual(patrolFrom, patrol.transform.position);
        // Vector3 == compares within a small tolerance, whereas Assert.Equal on vectors uses exact
        // Equals.
        Assert.True(guardAt == guard.transform.position);
        Assert.Equal(0, patrol.SoldierWarnState);

        WalkTo(0, -27);
        Play.Wait(0.5f);
        Assert.Equal(2, patrol.SoldierWarnState);
        Assert.True(guard.IsSoldierWarned);
        Assert.True(Player.GetComponent<DamageHandler>().CurrentHealth < 100);
        for (int i = 0; i < 100 && Player.activeSelf; i++) Play.Wait(0.1f);
        Assert.Equal(global::SceneManager.Instance.PlayerHospitalTrfm.position, Player.transform.position);
        Assert.False(global::SceneManager.Instance.IsMissionStarted);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion

    #region Rules
    /// <summary>
    /// FncMissionStart(3) during mission 1 changes neither MissionId nor the arrow target.
    /// </summary>
    [Fact]
    public void AStartIsIgnoredWhileAMissionRuns()
    {
        EnterCity(1);
        WalkTo(6, 6);
        Play.Click("Btn_StartMission");
        GameObject target = Arrow;
        MissionManager.Instance.FncMissionStart(3);
        Assert.Equal(1, MissionManager.Instance.MissionId);
        Assert.Same(target, Arrow);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Calling FncEnemyKilled in the city after starting mission 3 leaves the mission running 3.5 s
    /// later.
    /// </summary>
    [Fact]
    public void AKillInTheCityWhileMission3RunsCompletesNothing()
    {
        EnterCity(1, true);
        WalkTo(8, -8);
        Play.Click("Btn_StartMission");
        MissionManager.Instance.FncEnemyKilled();
        Play.Wait(3.5f);
        Assert.True(global::SceneManager.Instance.IsMissionStarted);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Lifted 3 units from rest, the guard is still above ground + 2.8 two steps later and back on
    /// the ground, to two decimals, a second after that. The second round checks that falling works
    /// again after a landing.
    /// </summary>
    [Fact]
    public void AMarineFallsFromRestAgainAfterLanding()
    {
        EnterCity(1);
        Transform guard = GameObject.Find("Marine (2)").transform;
        float ground = guard.position.y;
        for (int fall = 0; fall < 2; fall++)
        {
            guard.position += Vector3.up * 3;
            Play.Wait(2 * Play.Step);
            Assert.True(guard.position.y > ground + 2.8f);
            Play.Wait(1);
            Assert.Equal(ground, guard.position.y, 2);
        }
    }

    /// <summary>
    /// Thirty rounds of start, package pickup and completion. Each round, the arrow's target after
    /// pickup must be a different object from the start target.
    /// </summary>
    [Fact]
    public void StartAndEndPointsAlwaysDiffer()
    {
        EnterCity(1);
        for (int i = 0; i < 30; i++)
        {
            MissionManager.Instance.FncMissionStart(1);
            GameObject start = Arrow;
            MissionManager.Instance.FncReceivePackage();
            Assert.NotSame(start, Arrow);
            MissionManager.Instance.FncMissionComplete(1, false);
        }
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// With seed 1 the car is not the selected vehicle, so there is no arrow target and
    /// IsPackageReceived stays false.
    /// </summary>
    [Fact]
    public void Mission2FindsNoDropZoneInAnotherCar()
    {
        GameObject car = StartMission2InOwnCar(1);
        Assert.DoesNotContain(MissionManager.Instance.SelectedVehicleName, car.name);
        Assert.Null(Arrow);
        Assert.False(MissionManager.Instance.IsPackageReceived);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Driving through without stopping leaves the zone active, the mission running and the bank at
    /// its starting 20.
    /// </summary>
    [Fact]
    public void Mission2DoesNotPassDrivingThroughTheZone()
    {
        StartMission2InOwnCar(4);
        DriveTo(Arrow.transform.position, false);
        Assert.True(Arrow.activeSelf);
        Assert.True(global::SceneManager.Instance.IsMissionStarted);
        Assert.Equal(20, Bank);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Two extra taps after gangster 1 falls push its health below zero. With gangster 2 alive, no
    /// pass follows within 3 s, so the overkill is not counted as a second kill.
    /// </summary>
    [Fact]
    public void AGangsterShotPastZeroIsOneKillOfTwo()
    {
        EnterMission3(1);
        Play.Click("Btn_Fist");
        Play.Wait(0.5f);
        Shoot(Gangster(1), 2);
        Assert.True(Gangster(1).GetComponent<DamageHandler>().CurrentHealth < 0);
        Play.Wait(3);
        Assert.DoesNotContain("MISSION PASSED", Play.Screen());
        Assert.Empty(EngineHost.Errors);
    }
    #endregion
}
