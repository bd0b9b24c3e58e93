// The city scene: player, traffic, pedestrians, vehicles, missions and the small parts, placed close together.
using System;
using EVP;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        static void City()
        {
            Common(global::Scenes.Scene1);
            Ground();
            // The building's 6 by 10 by 6 box is centered 5 up, so it stands on the ground at x
            // -15.
            Go("Building", null, -15, 0, 0, Tags.Building).Box(6, 10, 6, 5);
            // One object carries both VehicleStandardInput and VehicleManager.
            GameObject vehicles = Go("VehicleManager");
            vehicles.Add<VehicleStandardInput>();
            vehicles.Add<VehicleManager>();
            // gc collects the manager components added below: MissionManager, PlayerManager,
            // ObjectPooler and CivilianSpawnManager.
            GameObject gc = GameController(30);
            gc.GetComponent<global::SceneManager>().PlayerHospitalTrfm = Go("PlayerHospital", null, -30, 0, -30).transform;
            GameObject player = Player(0, 0);
            player.Add<CharacterHandler>();
            Go("DirectionalArrow", null, 0, 3, 0, Tags.DirectionalArrow).Add<DirectionalArrow>().gameObject.Child("Arrow");
            Go("MiniMapCanvas2D").Add<Canvas>();
            Go("VehicleDirectionHelpers");

            #region Missions
            Transform starters = Go("MissionStarters").transform;
            // Each row holds an x, z pair. Starter i gets MissionType (MissionTypes)i, so the row
            // order matches enum values 0, 1 and 2.
            float[,] starterPos = { { 6, 6 }, { -6, 6 }, { 8, -8 } };
            for (int i = 0; i < 3; i++)
            {
                GameObject starter = Go("MissionStarter" + (i + 1), starters, starterPos[i, 0], 0, starterPos[i, 1]);
                // The 2 by 2 by 2 trigger is centered 1 up, so it rests on the ground.
                starter.Box(2, 2, 2, 1, true);
                starter.Add<MissionHandler>().MissionType = (MissionHandler.MissionTypes)i;
            }
            Transform points = Go("MissionPoints").transform;
            // The mission points sit farther out than the starters, at plus or minus 20, each with
            // a 3-unit trigger box.
            float[,] pointPos = { { 20, 20 }, { -20, 20 }, { 20, -20 } };
            for (int i = 0; i < 3; i++)
            {
                GameObject point = Go("MissionPoint" + (i + 1), points, pointPos[i, 0], 0, pointPos[i, 1]);
                point.Box(3, 3, 3, 1.5f, true);
                point.Add<MissionPosition>();
            }
            // The package starts inactive, and its collider and ObjectCollect are added while it
            // is inactive. Unity defers their Awake until the object is first activated.
            GameObject package = Go("Package").Inactive();
            package.Box(1, 1, 1, 0, true);
            package.Add<ObjectCollect>().CollectType = ObjectCollect.CollectTypes.Package;
            GameObject marker = Go("Mission3Pos");
            marker.Add<Immortal>();
            EngineHost.MakeAsset(marker);
            gc.Add<MissionManager>(m =>
            {
                m.MissionStarters = starters;
                m.MissionPoints = points;
                m.Mission01.Package = package;
                m.Mission01.ImgMission1 = Tex("Package");
                // The two vehicle images follow the Sedan, Taxi order of the cars array below.
                m.Mission02.VehiclesImages = new[] { Tex("Sedan"), Tex("Taxi") };
                m.Mission02.ImgMission2 = Tex("Car");
                m.Mission03.ImmortalMission3Pos = marker;
                m.Mission03.ImgMission3 = Tex("Gangsters");
            });
            #endregion

            #region Civilians
            // Creates the containers SpawnedCivilianObjects/Pedestrians and SpawnedVehicles/Cars.
            // The Cars name matches the VehicleType "Cars" given to the spawner below.
            GameObject spawned = Go("SpawnedCivilianObjects");
            spawned.Child("Pedestrians");
            spawned.Child("SpawnedVehicles").Child("Cars");
            // Each car model is built once here and shared through the spawner's vehicle entry.
            GameObject[] cars = { Car("Sedan"), Car("Taxi") };
            gc.Add<PlayerManager>();
            gc.Add<ObjectPooler>();
            // Spawns 3 pedestrians from two models, Pedestrian and OldPedestrian, and 2 vehicles
            // from the two cars.
            gc.Add<CivilianSpawnManager>(s =>
            {
                s.Pedestrians.SpawnPedestrians = new[] { Pedestrian(), OldPedestrian() };
                s.Pedestrians.SpawnAmount = 3;
                s.Vehicles = new[] { new VehiclesToBeSpawn { VehicleType = "Cars", SpawnVehicles = cars, SpawnAmount = 2 } };
            });
            // The player vehicle spawner sits at (4, 2, -4), 2 units above the ground.
            Go("PlayerVehicleSpawner", null, 4, 2, -4, Tags.PlayerVehicleSpawner);

            Transform route = Go("PedestrianRoute").transform;
            // The four waypoints trace a rectangle from (-6, 14) to (6, 24), in corner order. Each
            // waypoint gets a PedestrianSpawner.
            float[,] walk = { { -6, 14 }, { 6, 14 }, { 6, 24 }, { -6, 24 } };
            for (int i = 0; i < 4; i++) Go("WayPoint" + i, route, walk[i, 0], 0, walk[i, 1]).Add<PedestrianSpawner>();

            Transform traffic = Go("TrafficPath").transform;
            // Loop places the traffic corners at (30, -10), (30, 30), (60, 30) and (60, -10), in
            // that order.
            Transform[] loop = Loop(traffic, "PathPoint", 30, -10, 60, 30);
            // Indices 0 and 2 are opposite corners, (30, -10) and (60, 30). Only these two get the
            // spawner tag and VehicleSpawner.
            foreach (int i in new[] { 0, 2 })
            {
                loop[i].tag = Tags.VehicleSpawner;
                loop[i].gameObject.Add<VehicleSpawner>();
            }
            #endregion

            GameObject bike = Bike(-4, -4);
            // The shadow starts at the bike's position and is handed the bike through its Bike
            // field.
            Go("BikeShadow", null, -4, 0, -4).Add<BikeFollower>(f => f.Bike = bike);
            GameObject props = Go("Props");
            props.Add<ActivateChildren>();
            // Both lamps start inactive under Props, at (2, 2) and (-2, 2).
            props.Child("Lamp (1)", 2, 0, 2).Inactive();
            props.Child("Lamp (2)", -2, 0, 2).Inactive();
            Go("RayTest", null, 0, 1, -6).Add<Test>();
            // The marines and the AI cars are added last, after the rest of the city.
            Marines();
            AiCars();
        }

        /// <summary>Four linked path points around a rectangle, each facing the next.</summary>
        static Transform[] Loop(Transform parent, string name, float x0, float z0, float x1, float z1)
        {
            // Corner order is (x0, z0), (x0, z1), (x1, z1), (x1, z0): along z first, across x,
            // then back. For CarAiPath that is (-60, -20), (-60, 20), (-100, 20), (-100, -20).
            float[,] corners = { { x0, z0 }, { x0, z1 }, { x1, z1 }, { x1, z0 } };
            var p = new Transform[4];
            // Points are named name + " (i)", for example "TrafficPathPathPoint (0)" becomes
            // "PathPoint (0)" here.
            for (int i = 0; i < 4; i++) p[i] = Go(name + " (" + i + ")", parent, corners[i, 0], 0, corners[i, 1]).transform;
            // Linking waits for a second pass because each point needs its successor to exist
            // already. (i + 1) % 4 makes point 3 link and look back to point 0, closing the loop.
            for (int i = 0; i < 4; i++)
            {
                // LookAt points each corner's forward axis at the next corner. For example, point
                // 0 of CarAiPath faces +z toward (-60, 20).
                p[i].LookAt(p[(i + 1) % 4]);
                p[i].gameObject.Add<AiPathPoints>().LinkedPathPoints = new[] { p[(i + 1) % 4] };
            }
            return p;
        }

        #region Vehicles
        static Transform MountPoints(GameObject parent)
        {
            // Side mounts are 1.6 to the left and right and 0.5 forward. Front and back mounts are
            // 3 ahead and 3 behind.
            GameObject mount = parent.Child("MountPos");
            mount.Child("LeftPos", -1.6f, 0, 0.5f);
            mount.Child("RightPos", 1.6f, 0, 0.5f);
            mount.Child("FrontPos", 0, 0, 3);
            mount.Child("BackPos", 0, 0, -3);
            return mount.transform;
        }

        static WheelCollider[] Wheels(GameObject car, float radius, bool withControl)
        {
            var wheels = new WheelCollider[4];
            // Wheel positions are 0.9 to each side and 1.4 forward or back. Each wheel sits at
            // height radius, so 0.4 for every caller here.
            float[,] pos = { { -0.9f, 1.4f }, { 0.9f, 1.4f }, { -0.9f, -1.4f }, { 0.9f, -1.4f } };
            string[] names = { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" };
            for (int i = 0; i < 4; i++)
            {
                // Both the names array and the returned array use FL, FR, RL, RR order. Callers
                // index them by position.
                GameObject w = car.Child(names[i], pos[i, 0], radius, pos[i, 1]);
                wheels[i] = w.Add<WheelCollider>(c => { c.radius = radius; c.suspensionDistance = 0.2f; });
                // Only with withControl true does a separate mesh object appear at the same spot,
                // linked to its collider. Car passes false, and the CarAi car passes true.
                if (withControl) car.Child(names[i] + "Mesh", pos[i, 0], radius, pos[i, 1]).Add<WheelControl>().MyWheelCollider = wheels[i];
            }
            return wheels;
        }

        /// <summary>A pooled car the player can take: the vehicle kit, the driver, the doors and the traffic AI.</summary>
        static GameObject Car(string name)
        {
            // This pooled car has mass 1000, ten times the mass of the demo AI cars.
            GameObject car = Go(name, null, 0, 0, 0, Tags.Vehicle);
            car.Add<Rigidbody>(r => r.mass = 1000);
            car.Box(2, 1.5f, 4.5f, 0.75f);
            car.Add<AudioSource>();
            car.Add<VehicleController>();
            car.Add<VehicleStandardInput>();
            car.Add<VehicleAudio>();
            car.Add<VehicleTireEffects>();
            car.Add<VehicleViewConfig>();
            car.Add<RigidbodyPause>();
            car.Add<VehicleScriptsHandler>();

            // The body has two material slots, paint then glass.
            car.Child("Body").Look("paint", "glass").gameObject.Add<ColorChangerEvp>();
            car.Child("Smoke");
            car.Child("Audio");
            car.Child("DriverGetOutPos", -1.6f, 0, 0);
            MountPoints(car);
            GameObject driver = car.Child("PlayerDriver", 0, 0.5f, 0);
            driver.Add<Animator>(a => a.runtimeAnimatorController = Controller.Plain);
            driver.Child("IKPoints").Child("Hands");
            // RightHand is found by the path "IKPoints/Hands", built one line above.
            // Transform.Find returns null if that path does not match.
            driver.Add<CarDriverHandler>(d => { d.IkActive = true; d.IKPoints.RightHand = driver.transform.Find("IKPoints/Hands"); });
            GameObject dummy = car.Child("DummyDriver", 0, 0.5f, 0);
            car.Child("PlayerDetector").Box(5, 2, 7, 1, true);
            GameObject brake = car.Child("BrakeTrigger", 0, 0, 3.5f);
            // The trigger is 3 long and centered 3.5 forward, so it spans z 2 to 5. The car's 4.5
            // box ends at 2.25, so the trigger overlaps the front bumper and reaches 2.75 beyond
            // it.
            brake.Box(2, 1.5f, 3, 0.75f, true);
            brake.Add<BrakeTrigger>();
            // The nitro flame sits 2.5 behind the center and starts inactive. VehicleNitro
            // receives it below.
            GameObject flame = car.Child("NitroFlame", 0, 0.5f, -2.5f).Inactive();
            GameObject lights = car.Child("BrakeLights", 0, 0.8f, -2.3f);
            lights.Look("BrakeOff");
            // false: no wheel meshes are made, so the collider transforms are also used as the
            // visual wheels.
            WheelCollider[] wheels = Wheels(car, 0.4f, false);

            car.Add<VehicleDriverHandler>(d => { d.VehicleType = VehicleDriverHandler.VehicleTypes.Moving; d.PlayerDriver = driver; d.DummyDriver = dummy; });
            car.Add<PlayerCollisionDetector>();
            car.Add<SimpleCarAiPointFollow>(s =>
            {
                // The traffic AI gets the four colliders in FL, FR, RL, RR order, plus the
                // brake-light renderer and its on and off materials.
                s.MaxSpeed = 0.2f;
                s.WheelColliders = wheels;
                s.Wheels = Array.ConvertAll(wheels, w => w.transform);
                s.HornSound = Clip("Horn");
                s.BrakeLightsMesh = lights.GetComponent<MeshRenderer>();
                s.BrakeOnLight = Mat("BrakeOn");
                s.BrakeOffLight = Mat("BrakeOff");
                s.SensorsData.FrontSensorsHeight = 0.5f;
            });
            car.Add<VehicleNitro>(n => n.NitroFlame = flame);
            return EngineHost.MakeAsset(car);
        }

        /// <summary>The motorbike: the kit, the rider models under Main and the doors under Main/Body.</summary>
        static GameObject Bike(float x, float z)
        {
            // The bike has mass 200 and a narrow 0.8 by 1.2 by 2.2 box centered 0.6 up.
            GameObject bike = Go("Bike_Choper", null, x, 0, z, Tags.Vehicle);
            bike.Add<Rigidbody>(r => r.mass = 200);
            bike.Box(0.8f, 1.2f, 2.2f, 0.6f);
            bike.Add<AudioSource>();
            bike.Add<BikeControl>();
            GameObject main = bike.Child("Main");
            // The bike's mount points hang under Main/Body, not under the root as on the car.
            MountPoints(main.Child("Body"));
            GameObject rider = main.Child("BikePlayer");
            rider.Child("Model");
            // The rider's CenterOfMass child sits 1 above the rider.
            rider.Add<BikeAnimation>().CenterOfMass = rider.Child("CenterOfMass", 0, 1, 0).transform;
            GameObject mount = main.Child("BikePlayerMount");
            mount.Child("Model");
            mount.Add<Animator>(a => a.runtimeAnimatorController = Controller.BikeRider);
            mount.Add<BikeMountPlayerHandler>();
            GameObject civilian = main.Child("BikeCivilian");
            civilian.Add<Animator>(a => a.runtimeAnimatorController = Controller.Plain);
            civilian.Add<BikeAnimation>();
            bike.Child("Smoke");
            bike.Child("PlayerDetector").Box(3, 2, 4, 1, true);
            bike.Add<BikeHandler>(h =>
            {
                h.ShiftParticle1 = bike.Child("Shift1").Add<ParticleSystem>();
                h.ShiftParticle2 = bike.Child("Shift2").Add<ParticleSystem>();
            });
            bike.Add<PlayerCollisionDetector>();
            // The bike's point follower is set to Stationary.
            bike.Add<SimpleCarAiPointFollow>(s => s.VehicleType = SimpleCarAiPointFollow.VehicleTypes.Stationary);
            bike.Add<VehicleScriptsHandler>();
            return bike;
        }
        #endregion

        #region Pedestrians
        static GameObject Pedestrian()
        {
            GameObject ped = Go("Pedestrian", null, 0, 0, 0, Tags.CivilianPedestrian);
            // The capsule is 1.8 tall with its center at 0.9, so its bottom is at the origin.
            ped.Add<CapsuleCollider>(c => { c.center = new Vector3(0, 0.9f, 0); c.radius = 0.3f; c.height = 1.8f; });
            ped.Add<Animator>();
            ped.Add<AudioSource>();
            // The body starts with Shirt1, and MaterialHandler holds three shirt materials.
            ped.Child("Body").Look("Shirt1").gameObject.Add<MaterialHandler>().Materials = new[] { Mat("Shirt1"), Mat("Shirt2"), Mat("Shirt3") };
            GameObject com = ped.Child("CoM", 0, 1, 0);
            // The money starts inactive, as a 0.5-radius trigger worth 25. It is handed to
            // RagdollHandler through Civilian.
            GameObject money = ped.Child("Money").Inactive();
            money.Add<SphereCollider>(s => { s.radius = 0.5f; s.isTrigger = true; });
            money.Add<ObjectCollect>().MoneyAmount = 25;
            ped.Add<CivilianAI>();
            Civilian(ped, com, money);
            return EngineHost.MakeAsset(ped);
        }

        /// <summary>The older pedestrian: PedestrianAi walking with a CharacterController.</summary>
        static GameObject OldPedestrian()
        {
            GameObject ped = Go("PedestrianOld", null, 0, 0, 0, Tags.CivilianPedestrian);
            // The older pedestrian uses a CharacterController with the same 0.9 center, 0.3 radius
            // and 1.8 height as the capsule.
            ped.Add<CharacterController>(c => { c.center = new Vector3(0, 0.9f, 0); c.radius = 0.3f; c.height = 1.8f; });
            ped.Child("Body").Look("Coat1");
            ped.Add<Animator>();
            ped.Add<AudioSource>();
            ped.Add<PedestrianAi>().CivilianMaterials = new[] { Mat("Coat1"), Mat("Coat2") };
            // Passes null as the money object, so this pedestrian's RagdollHandler gets no money.
            Civilian(ped, ped.Child("CoM", 0, 1, 0), null);
            return EngineHost.MakeAsset(ped);
        }

        static void Civilian(GameObject ped, GameObject com, GameObject money)
        {
            // The chained assignment sets TotalHealth and CurrentHealth both to 50.
            ped.Add<DamageHandler>(d => { d.CoM = com; d.BloodFx = Effect("BloodFx"); d.HurtSounds = new[] { Clip("Scream") }; d.TotalHealth = d.CurrentHealth = 50; });
            ped.Add<RagdollHandler>(r => { r.Ragdoll = Ragdoll("PedestrianRagdoll"); r.Money = money; });
        }
        #endregion
    }
}
