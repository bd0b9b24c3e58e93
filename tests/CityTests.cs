/*
 * Exercises the city scene end to end through simulated taps, drags, holds and waits, then checks
 * positions, tags, UI panels, PlayerPrefs and pool state. Each test begins with City, which starts
 * play and enters the city. The helpers chain Play calls, so GetIn's walk direction and wait times
 * decide where every driving test starts. Game state is read through the PlayerManager,
 * SceneManager and CivilianSpawnManager instances and through lookups by name or tag, and most
 * tests end by requiring EngineHost.Errors to be empty.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 12-16: pedestrians, traffic and the other AI cars, the car, nitro, the bike; the city's small parts.</summary>
public class CityTests
{
    /// <summary>
    /// The seed is 1 unless a test passes another. The 2-second wait after tapping Btn_GameScene1
    /// is all the time the tests allow for the city to fill before their first checks.
    /// </summary>
    static void City(int seed = 1)
    {
        Play.Start(null, seed);
        Play.Click("Btn_GameScene1");
        Play.Wait(2);
    }

    static Transform Player() { return GameObject.FindGameObjectWithTag(Tags.Player).transform; }

    /// <summary>
    /// GameObject.Find returns only active objects, so a panel or button that exists but is
    /// disabled counts as not shown.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }

    static float Speed(GameObject vehicle) { return vehicle.GetComponent<Rigidbody>().velocity.magnitude; }

    /// <summary>
    /// The joystick stays dragged for the whole wait, so the distance covered grows with the
    /// seconds given.
    /// </summary>
    static void Walk(float dx, float dy, float seconds)
    {
        Play.Drag("Joystick", dx, dy);
        Play.Wait(seconds);
        Play.Release("Joystick");
    }

    /// <summary>Walks from the start to the own car (or the bike), taps Btn_Drive and waits until seated.</summary>
    static GameObject GetIn(bool bike = false)
    {
        // The car is reached by dragging right and the bike by dragging left. The bike needs 2.5 s
        // instead of 1 because its mount animation plays before it becomes CurrentVehicle, as the
        // bike test shows.
        Walk(bike ? -50 : 50, -50, 1.7f);
        Play.Click("Btn_Drive");
        Play.Wait(bike ? 2.5f : 1);
        return PlayerManager.Instance.CurrentVehicle;
    }

    static void Press(string button, float seconds)
    {
        Play.Hold(button);
        Play.Wait(seconds);
        Play.Release(button);
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so killed or pooled pedestrians drop out of this
    /// list. The run-over check relies on that count falling.
    /// </summary>
    static DamageHandler[] Pedestrians()
    {
        return Object.FindObjectsOfType<DamageHandler>().Where(d => d.CompareTag(Tags.CivilianPedestrian)).ToArray();
    }

    /// <summary>
    /// Single throws unless exactly one car has a PathPoint. Unity's bool test on PathPoint treats
    /// a missing point as unset.
    /// </summary>
    static SimpleCarAiPointFollow Traffic() { return Object.FindObjectsOfType<SimpleCarAiPointFollow>().Single(c => c.PathPoint); }

    /// <summary>Where the two cars that translate themselves are a second after the city loads, run at the given frame step.</summary>
    static Vector3[] DrivenAt(float step)
    {
        City();
        // This runs one simulated second at the given frame step. The traffic test runs it at
        // Play.Step and at twice that step and requires positions to agree within 1, so these cars
        // must move by elapsed time, not by frame count.
        EngineHost.Run(1, step);
        return new[] { "SimpleCarAi_Car", "CarAiPoint_Car" }.Select(n => GameObject.Find(n).transform.position).ToArray();
    }

    /// <summary>A box across the front of a car, 4 ahead of its centre.</summary>
    static GameObject Block(Transform car, string tag = "Untagged")
    {
        GameObject block = new GameObject("Block") { tag = tag };
        // The box centre sits 4 ahead, 0.5 up and 0.5 left in the car's own axes. The box itself
        // is not rotated, so its 4 by 1 by 3 size lies along the world axes and spans 2.5 to 5.5
        // ahead only when the car faces world z.
        block.transform.position = car.TransformPoint(new Vector3(-0.5f, 0.5f, 4));
        block.AddComponent<BoxCollider>().size = new Vector3(4, 1, 3);
        return block;
    }

    #region Jobs
    [Fact]
    public void PedestriansWalkFallUnderTheCarAndDropMoneyForTheBank()
    {
        City();
        DamageHandler[] walkers = Pedestrians();
        Assert.Equal(4, walkers.Length);
        Vector3 start = walkers[0].transform.position;
        GetIn();
        Assert.True(Vector3.Distance(start, walkers[0].transform.position) > 3);

        // Racing for 2.1 s and then reversing for 2.2 s is expected to hit at least one
        // pedestrian. A hit pedestrian leaves the active list and a ragdoll is left behind.
        Press("Btn_Race", 2.1f);
        Press("Btn_Reverse", 2.2f);
        Assert.True(Pedestrians().Length < 4);
        Assert.True(Shown("PedestrianRagdoll(Clone)"));
        GameObject money = GameObject.Find("Money");
        Play.Click("Btn_Drive");
        // The world x and z of the direction to the money become the joystick's x and y, scaled by
        // 50. The loop waits at most 100 × 0.1 s = 10 s for the money to be picked up.
        Vector3 way = (money.transform.position - Player().position).normalized;
        Play.Drag("Joystick", way.x * 50, way.z * 50);
        for (int i = 0; i < 100 && money.activeSelf; i++) Play.Wait(0.1f);
        Play.Release("Joystick");
        // Right after pickup the text shows the 25 picked up while the bank still holds 20. 1.2 s
        // later the bank holds 20 + 25 = 45 and the text is cleared.
        Assert.Equal("$ 25", GameObject.Find("Txt_PickedMoney").GetComponent<Text>().text);
        Assert.Equal(20, PlayerPrefs.GetInt(Names.MoneyInBank));
        Play.Wait(1.2f);
        Assert.Equal(45, PlayerPrefs.GetInt(Names.MoneyInBank));
        Assert.Equal("", GameObject.Find("Txt_PickedMoney").GetComponent<Text>().text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TrafficDrivesItsLoopAndStopsForThePlayerWhileTheOtherAiCarsFollowTheirPaths()
    {
        City();
        SimpleCarAiPointFollow car = Traffic();
        Assert.Equal("PathPoint (0)", car.PathPoint.name);
        // This takes the first material colour of every pooled car, inactive ones included, and
        // requires at least two different paints among them.
        Color[] paints = GameObject.Find("SpawnedCivilianObjects/SpawnedVehicles/Cars").GetComponentsInChildren<ColorChangerEvp>(true)
            .Select(c => c.GetComponent<Renderer>().materials[0].color).ToArray();
        Assert.True(paints.Distinct().Count() > 1);
        string[] aiCars = { "CarAi_Car", "CarAiPoint_Car", "SimpleCarAi_Car", "VehicleAiInput_Car", "VehicleHandler_Car", "VehicleInputHandler_Car" };
        string[] paths = { "CarAiPath", "CarAiPointPath", "SimpleCarAiPath", "VehicleAiInputPath", "VehicleHandlerRoute", "VehicleInputHandlerPath" };
        Vector3[] starts = aiCars.Select(n => GameObject.Find(n).transform.position).ToArray();

        Play.Wait(3);
        Assert.True(car.transform.position.x > 35 && Mathf.Abs(car.transform.position.z - 30) < 2);
        // Sprinting right for 5.9 s puts the player by the car's leg near z 30. The next 6 s let
        // the car reach the player and stop, and its position must then stay identical for another
        // second.
        Play.Hold("Btn_Sprint");
        Walk(50, 0, 5.9f);
        Play.Release("Btn_Sprint");
        Play.Wait(6);
        Vector3 stopped = car.transform.position;
        Assert.True(car.IsPlayerNear && car.IsBraking);
        Assert.True(Shown("Btn_Drive"));
        Play.Wait(1);
        Assert.Equal(stopped, car.transform.position);

        // aiCars and paths pair by index. Each car must be more than 10 from its start and within
        // 40 of the mean of its path's points.
        for (int i = 0; i < aiCars.Length; i++)
        {
            Vector3 now = GameObject.Find(aiCars[i]).transform.position;
            Transform path = GameObject.Find(paths[i]).transform;
            Vector3 centre = path.Cast<Transform>().Aggregate(Vector3.zero, (sum, p) => sum + p.position) / path.childCount;
            Assert.True(Vector3.Distance(starts[i], now) > 10, aiCars[i]);
            Assert.True(Vector3.Distance(centre, now) < 40, aiCars[i]);
        }
        Assert.Empty(EngineHost.Errors);

        Vector3[] at60 = DrivenAt(Play.Step), at30 = DrivenAt(2 * Play.Step);
        for (int i = 0; i < at60.Length; i++) Assert.True(Vector3.Distance(at60[i], at30[i]) < 1);
        VehicleAiInput input = GameObject.Find("VehicleAiInput_Car").GetComponent<VehicleAiInput>();
        Block(input.transform);
        Play.Wait(2 * Play.Step);
        Assert.True(input.IsBraking && input.CurSpeed == 1);
        Assert.Equal(0.1f, input.m_targetThrottle);
        // Traffic is fetched again because DrivenAt restarted play, so the car found earlier
        // belongs to the previous run.
        car = Traffic();
        GameObject block = Block(car.transform);
        Play.Wait(2 * Play.Step);
        Assert.True(car.IsBraking);
        block.SetActive(false);
        // The same box tagged Ground must not count as an obstacle, so the car stops braking.
        Block(car.transform, Tags.Ground);
        Play.Wait(2 * Play.Step);
        Assert.False(car.IsBraking);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheCarIsEnteredDrivenSteeredAndLeftOnTheLeft()
    {
        City();
        Assert.False(Shown("Btn_Drive"));
        Walk(50, -50, 1.7f);
        Assert.True(Shown("Btn_Drive"));
        Play.Click("Btn_Drive");
        Play.Wait(1);
        GameObject car = PlayerManager.Instance.CurrentVehicle;
        Vector3 spawner = GameObject.FindGameObjectWithTag(Tags.PlayerVehicleSpawner).transform.position;
        Assert.Equal(new Vector3(spawner.x, 0, spawner.z), car.transform.position);
        Assert.True(Shown("Pnl_VehicleControl") && !Shown("Pnl_CharacterControl"));
        Assert.Equal(car.transform, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EVP.VehicleCameraController>().target);
        Assert.True(car.transform.Find("PlayerDriver").gameObject.activeSelf);
        Assert.Equal(Tags.PlayerVehicle, car.tag);

        Transform hands = car.transform.Find("PlayerDriver/IKPoints/Hands");
        Quaternion handsStart = hands.localRotation;
        Play.Hold("Btn_Race");
        Play.Wait(1);
        Press("Btn_SteerRight", 0.5f);
        Assert.NotEqual(handsStart, hands.localRotation);
        Play.Release("Btn_Race");
        Assert.True(car.transform.position.z > 2 && car.transform.eulerAngles.y > 5);
        // Reversing for 1.6 s brings the speed to 5 or less. The getting-out theory shows that the
        // car refuses exit at 5.5.
        Press("Btn_Reverse", 1.6f);
        Assert.True(Speed(car) <= 5);
        Play.Click("Btn_Drive");
        // The player must come out at the LeftPos door's x, to one decimal place.
        Assert.Equal(car.transform.Find("MountPos/LeftPos").position.x, Player().position.x, 1);
        Assert.False(SceneManager.Instance.IsPlayerDriving);
        Assert.True(Shown("Pnl_CharacterControl") && !Shown("Pnl_VehicleControl"));
        Assert.Equal(Tags.CivilianVehicle, car.tag);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NitroSpeedsTheCarPastItsTopSpeedStopsWhenEmptyAndRefillsWhenReleased()
    {
        City();
        GameObject car = GetIn();
        Play.Hold("Btn_Race");
        Play.Wait(3.5f);
        Assert.Equal(25, Speed(car), 1);
        Transform bar = GameObject.Find("Img_NitroFg").transform;
        Play.Hold("Btn_Nitro");
        Play.Wait(1);
        Assert.True(Speed(car) > 30);
        // One second of nitro leaves the bar between 0.7 and 0.8, so it drains about a quarter per
        // second and is empty after roughly 4 s.
        Assert.InRange(bar.localScale.x, 0.7f, 0.8f);
        Assert.True(car.transform.Find("NitroFlame").gameObject.activeSelf);
        Play.Wait(4);
        Assert.Equal(0, bar.localScale.x);
        // Speed is measured along the car's heading. It must hold steady for a second once the bar
        // is empty, even though nitro is still held.
        float emptySpeed = Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.forward);
        Play.Wait(1);
        Assert.Equal(emptySpeed, Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.forward), 1);
        Assert.Equal(0, bar.localScale.x);
        Assert.False(car.transform.Find("NitroFlame").gameObject.activeSelf);
        Play.Release("Btn_Nitro");
        Play.Wait(1);
        // A second after release the bar is back to about 0.1, so refilling is slower than
        // draining.
        Assert.InRange(bar.localScale.x, 0.05f, 0.15f);
        Assert.False(car.transform.Find("NitroFlame").gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheBikeIsMountedRiddenAndLeftWithItsShadowFollowing()
    {
        City();
        Walk(-50, -50, 1.7f);
        Play.Click("Btn_Drive");
        Play.Wait(1);
        GameObject bike = GameObject.Find("Bike_Choper");
        Animator mount = bike.transform.Find("Main/BikePlayerMount").GetComponent<Animator>();
        Assert.True(mount.GetCurrentAnimatorStateInfo(0).IsName("Mount"));
        Play.Wait(1.5f);
        Assert.Equal(bike, PlayerManager.Instance.CurrentVehicle);
        Assert.True(SceneManager.Instance.IsPlayerDriving && Shown("Pnl_VehicleControl"));
        Assert.True(bike.transform.Find("Main/BikePlayer").gameObject.activeSelf);

        Press("Btn_Race", 1.5f);
        Assert.True(bike.transform.position.z > 0);
        Assert.Equal(bike.transform.position.z, GameObject.Find("BikeShadow").transform.position.z, 1);
        // This wait lets the bike slow down: the getting-out theory refuses exit from a bike at
        // speed 1.5 and allows it at 0.9.
        Play.Wait(2.5f);
        Play.Click("Btn_Drive");
        Assert.True(mount.GetCurrentAnimatorStateInfo(0).IsName("Leave"));
        Play.Wait(1.5f);
        Assert.False(SceneManager.Instance.IsPlayerDriving);
        Assert.True(Shown("Pnl_CharacterControl"));
        Assert.True(Vector3.Distance(Player().position, bike.transform.position) < 3);
        // The car leaves the player with the CivilianVehicle tag, but this call gives the bike the
        // Vehicle tag.
        bike.GetComponent<VehicleScriptsHandler>().FncChangeToCivilianVehicle();
        Assert.Equal(Tags.Vehicle, bike.tag);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion

    #region Rules
    [Theory]
    [InlineData(-2.4f, 0.5f, "LeftPos")]
    [InlineData(2.4f, 0.5f, "RightPos")]
    [InlineData(0, 3.4f, "FrontPos")]
    [InlineData(0, -3.4f, "BackPos")]
    [InlineData(0, 0.5f, "LeftPos")]
    public void TheNearestDoorIsChosenAndATieGoesToTheLeft(float x, float z, string door)
    {
        City();
        Transform car = GameObject.FindGameObjectWithTag(Tags.PlayerVehicleSpawner).transform;
        Player().position = new Vector3(car.position.x + x, 0, car.position.z + z);
        Play.Wait(0.1f);
        Play.Click("Btn_Drive");
        Vector3 last = Player().position;
        // The loop watches up to 120 frames. last keeps the player's position in the frame before
        // IsPlayerDriving turned true, which is where the walk to the door ended.
        for (int i = 0; i < 120 && !SceneManager.Instance.IsPlayerDriving; i++)
        {
            last = Player().position;
            Play.Wait(Play.Step);
        }
        Transform mounts = PlayerManager.Instance.CurrentVehicle.transform.Find("MountPos");
        // Distances ignore height by using the player's y for every door. OrderBy is stable, so on
        // equal distance the door listed first under MountPos wins. The row with x 0 and z 0.5 is
        // the tie case and expects LeftPos.
        Transform chosen = mounts.Cast<Transform>().OrderBy(m => Vector3.Distance(new Vector3(m.position.x, last.y, m.position.z), last)).First();
        Assert.Equal(door, chosen.name);
    }

    [Theory]
    [InlineData(false, 4.9f, false, true)]
    [InlineData(false, 5.5f, false, false)]
    [InlineData(true, 0.9f, false, true)]
    [InlineData(true, 1.5f, false, false)]
    [InlineData(true, 0.5f, true, false)]
    public void GettingOutNeedsTheVehicleSlowAndABikeGrounded(bool bike, float speed, bool lifted, bool getsOut)
    {
        City();
        GameObject vehicle = GetIn(bike);
        if (lifted)
        {
            // One frame runs after raising the bike, so the raised position is in place before the
            // tap.
            vehicle.transform.position += Vector3.up * 2;
            Play.Wait(Play.Step);
        }
        // The tap follows with no wait, so the check sees exactly this speed. The car may be left
        // at 4.9 but not at 5.5, and a bike at 0.9 but not at 1.5. A bike off the ground may not
        // be left even at 0.5.
        vehicle.GetComponent<Rigidbody>().velocity = vehicle.transform.forward * speed;
        Play.Click("Btn_Drive");
        Assert.Equal(getsOut, !SceneManager.Instance.IsPlayerDriving);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FarCarsAndPedestriansGoBackToThePoolAndFreeTheirSpawners()
    {
        City();
        SimpleCarAiPointFollow car = Traffic();
        VehicleSpawner carSpawner = car.PathPoint.GetComponent<VehicleSpawner>();
        DamageHandler[] walkers = Pedestrians();
        // One more civilian with a route but no spawner, as if placed in the scene.
        CivilianAI placed = Object.Instantiate(CivilianSpawnManager.Instance.Pedestrians.SpawnPedestrians[0]).GetComponent<CivilianAI>();
        placed.CivilianRoute = GameObject.Find("PedestrianRoute").transform;
        Play.Wait(0.1f);
        // Moving the player 180 back and waiting 0.1 s must be enough for every car and pedestrian
        // to count as too far. A returned car is both deactivated and parked at (1000, 1000,
        // 1000), and its spawner is freed.
        Player().position = new Vector3(0, 0, -180);
        Play.Wait(0.1f);
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(new Vector3(1000, 1000, 1000), car.transform.position);
        Assert.False(carSpawner.IsVehicleSpawned);
        Assert.All(walkers, w => Assert.False(w.gameObject.activeSelf));
        Assert.False(placed.gameObject.activeSelf);
        Assert.All(Object.FindObjectsOfType<PedestrianSpawner>(), s => Assert.False(s.IsPedestrianSpawned));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PoolsHandOutTheirFreeObjectsThenNull()
    {
        City();
        CivilianSpawnManager pools = CivilianSpawnManager.Instance;
        // 6 pedestrians, 4 out on the route; 4 cars, the own car and 1 in traffic.
        for (int i = 0; i < 2; i++) Assert.NotNull(pools.FncGetSpawnPedestrian());
        Assert.Null(pools.FncGetSpawnPedestrian());
        for (int i = 0; i < 2; i++) Assert.NotNull(pools.FncGetSpawnVehicle());
        Assert.Null(pools.FncGetSpawnVehicle());
    }

    [Theory]
    [InlineData("Pedestrian(Clone)")]
    [InlineData("PedestrianOld(Clone)")]
    public void HurtPedestriansRun(string kind)
    {
        City();
        DamageHandler walker = Pedestrians().First(p => p.name == kind);
        // A damage of 10 hurts without killing, since the killed test uses 50. It must raise the
        // walker's speed to 3. The two kinds carry different AI components, so the speed is read
        // from whichever component is present.
        walker.FncApplyDamage(10);
        float speed = walker.GetComponent<CivilianAI>() ? walker.GetComponent<CivilianAI>().Speed : walker.GetComponent<PedestrianAi>().Speed;
        Assert.Equal(3f, speed);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KilledPedestriansRagdollAndMayDropTheirMoneyWhereTheyFell()
    {
        City();
        int dropped = 0;
        foreach (DamageHandler walker in Pedestrians().Where(p => p.GetComponent<CivilianAI>()))
        {
            // Each walker's money is read before the damage, while it can still be reached through
            // the walker.
            Transform money = walker.GetComponent<RagdollHandler>().Money.transform;
            Vector3 fell = walker.transform.position;
            walker.FncApplyDamage(50);
            Assert.False(walker.gameObject.activeSelf);
            Assert.True(Shown("PedestrianRagdoll(Clone)"));
            // Money that stays inactive was not dropped. Dropped money is unparented and placed
            // 0.5 above where the walker stood, and at least one walker must drop money.
            if (!money.gameObject.activeSelf) continue;
            dropped++;
            Assert.Null(money.parent);
            Assert.Equal(fell + new Vector3(0, 0.5f, 0), money.position);
        }
        Assert.True(dropped > 0);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion

    #region Small parts
    [Fact]
    public void TheCitysSmallPartsRun()
    {
        City();
        Assert.True(Shown("Props/Lamp (1)") && Shown("Props/Lamp (2)"));
        Assert.Contains("The ray hit the player", EngineHost.Log);
        Color paint = GameObject.Find("CarAi_Car/Body").GetComponent<Renderer>().material.color;
        // Each colour channel of the body must be at most 120/255 ≈ 0.47, with full alpha.
        Assert.True(paint.r <= 120 / 255f && paint.g <= 120 / 255f && paint.b <= 120 / 255f && paint.a == 1);
        Assert.All(Pedestrians().Select(p => p.GetComponentInChildren<MaterialHandler>()).Where(m => m),
            m => Assert.Contains(m.GetComponent<Renderer>().sharedMaterial, m.Materials));

        Transform wheel = GameObject.Find("CarAi_Car/Wheel_FLMesh").transform;
        Assert.NotEqual(0f, wheel.localEulerAngles.x);
        // DeltaAngle compares the mesh's yaw with the collider's steer angle across the 0/360
        // wrap, so 359 and -1 count as equal.
        Assert.Equal(0f, Mathf.DeltaAngle(wheel.localEulerAngles.y, wheel.GetComponent<WheelControl>().MyWheelCollider.steerAngle), 1);

        DamageHandler walker = Pedestrians()[0];
        // The ray starts 3 behind and 1 above the pedestrian and points forward, giving
        // FncShowBlood a hit. The blood starts at scale 1 and must grow past 1.3 within 0.5 s.
        Physics.Raycast(walker.transform.position + new Vector3(0, 1, -3), Vector3.forward, out RaycastHit hit);
        walker.FncShowBlood(hit);
        Transform blood = GameObject.Find("BloodFx(Clone)").transform;
        Assert.Equal(1f, blood.localScale.x);
        Play.Wait(0.5f);
        Assert.True(blood.localScale.x > 1.3f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CharacterHandlerPutsThePlayerInAndOutOfTheNearCar()
    {
        City();
        // The own car is the one whose SimpleCarAiPointFollow has no PathPoint, unlike the traffic
        // car.
        GameObject car = GameObject.FindObjectsOfType<VehicleDriverHandler>().First(v => !v.GetComponent<SimpleCarAiPointFollow>().PathPoint).gameObject;
        GameObject player = Player().gameObject;
        player.SendMessage("FncNearVehicle", car);
        // Passing false puts the player in and hides their first child. Passing true takes them
        // out at the car's DriverGetOutPos.
        player.SendMessage("FncChangePlayerObject", false);
        Assert.True(SceneManager.Instance.IsPlayerDriving && Shown("Pnl_VehicleControl"));
        Assert.False(player.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(car.transform, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EVP.VehicleCameraController>().target);
        player.SendMessage("FncChangePlayerObject", true);
        Assert.Equal(car.transform.Find("DriverGetOutPos").position, player.transform.position);
        Assert.True(player.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(SceneManager.Instance.IsPlayerDriving);
        // Half a second of frames runs so that errors raised in later updates reach
        // EngineHost.Errors.
        Play.Wait(0.5f);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion
}
