// Scene builders registered with the engine stand-in under the game's scene names; only what the scripts look up or need.
using CnControls;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static void Register()
        {
            // Both menu scenes share one builder, and it gets the scene name so the canvas is
            // built for that scene.
            EngineHost.RegisterScene(global::Scenes.MainMenu, () => Menu(global::Scenes.MainMenu));
            EngineHost.RegisterScene(global::Scenes.SelectLevel, () => Menu(global::Scenes.SelectLevel));
            EngineHost.RegisterScene(global::Scenes.Scene1, City);
            EngineHost.RegisterScene(global::Scenes.Scene2, Mission3);
        }

        /// <summary>The canvas, the ad services, the main camera and the music of every scene.</summary>
        static void Common(string scene)
        {
            // The canvas comes first, because Menu looks up its slider right after this call
            // returns.
            CanvasBuilder.Create(scene);
            GameObject ads = Go("Ads");
            ads.Add<AdmobManager>();
            ads.Add<IAS_Manager>();
            ads.Add<RewardedAdsPlacement>();
            // The main camera is tagged MainCamera and starts at (0, 3, -6). Player later looks it
            // up by that tag to point its VehicleCameraController at the player.
            GameObject camera = Go("Main Camera", null, 0, 3, -6, "MainCamera");
            camera.Add<Camera>();
            camera.Add<AudioListener>();
            camera.Add<VehicleCameraController>();
            AudioSource music = Go("GameAudio", null, 0, 0, 0, "GameAudio").Add<AudioSource>(a => { a.clip = Clip("Music"); a.loop = true; });
            // The music starts playing as soon as the scene is built.
            music.Play();
        }

        static void Menu(string scene)
        {
            Common(scene);
            // GameObject.Find returns null if the canvas has no active "Sldr_ScrollSpeed", and
            // GetComponent would then throw.
            Slider speed = GameObject.Find("Sldr_ScrollSpeed").GetComponent<Slider>();
            Go("MenuBackground", null, 100, 0, 20).Rotated(180).Add<CameraScroll>(s => s.speedSlider = speed);
        }

        static GameObject Ground()
        {
            // With the centre at -0.5 and a 1-high box, the top of the ground is at y = 0, the
            // height where characters are placed.
            GameObject ground = Go("Ground", null, 0, -0.5f, 0, Tags.Ground);
            ground.Box(400, 1, 400);
            return ground;
        }

        #region Prefabs
        static GameObject Effect(string name)
        {
            GameObject fx = Go(name);
            fx.Add<ObjectScaler>();
            // The object returned by MakeAsset is what scripts receive as the prefab reference.
            return EngineHost.MakeAsset(fx);
        }

        static GameObject Bullet(string name, BulletHandler.BulletTypes type, bool active)
        {
            // Player bullets are tagged BulletPlayer and ignore Player, while enemy bullets are
            // tagged BulletEnemy and ignore Enemy.
            GameObject bullet = Go(name, null, 0, 0, 0, type == BulletHandler.BulletTypes.PlayerBullet ? Tags.BulletPlayer : Tags.BulletEnemy);
            bullet.Add<BulletHandler>(b => { b.BulletType = type; b.IgnoreTags = new[] { type == BulletHandler.BulletTypes.PlayerBullet ? Tags.Player : Tags.Enemy }; });
            // An inactive bullet is deactivated before MakeAsset, so the asset itself is inactive.
            if (!active) bullet.SetActive(false);
            return EngineHost.MakeAsset(bullet);
        }

        static GameObject Ragdoll(string name)
        {
            GameObject ragdoll = Go(name);
            ragdoll.Child("Body").Look("Skin");
            return EngineHost.MakeAsset(ragdoll);
        }

        /// <summary>GameController's shared scene references and its bullet pools.</summary>
        static GameObject GameController(float adTimer)
        {
            GameObject gc = Go("GameController", null, 0, 0, 0, Tags.GameController);
            gc.Add<HashIds>();
            gc.Add<TouchInputManager>();
            gc.Add<global::SceneManager>(s =>
            {
                s.BulletPlayer = Bullet("BulletPlayer", BulletHandler.BulletTypes.PlayerBullet, false);
                s.BulletEnemy = Bullet("BulletEnemy", BulletHandler.BulletTypes.EnemyBullet, false);
                s.BulletHole = Effect("BulletHole");
                s.BulletSmoke = Effect("BulletSmoke");
                s.BulletWound = Effect("BulletWound");
                // One value sets both AdStartTimer and ResetTimer; Mission3 passes 120.
                s.AdStartTimer = adTimer;
                s.ResetTimer = adTimer;
            });
            return gc;
        }
        #endregion

        #region Player
        /// <summary>
        /// Player must be built after Common, which makes the main camera, and after
        /// GameController, which supplies BulletPlayer.
        /// </summary>
        static GameObject Player(float x, float z)
        {
            GameObject player = Go("Player", null, x, 0, z, Tags.Player);
            player.Add<Rigidbody>(r => r.mass = 70);
            player.Add<CapsuleCollider>(col => { col.center = new Vector3(0, 1, 0); col.radius = 0.4f; col.height = 2; });
            player.Add<Animator>(a => a.runtimeAnimatorController = Controller.Player);
            player.Add<AudioSource>();
            player.Add<TPSCharacter>();
            player.Add<TPSUserControl>();

            GameObject body = player.Child("Body");
            body.Look("Skin");
            string[] names = { "Fist", "BaseballBat", "Pistol", "Shotgun", "Rifle" };
            // The three arrays are read by the same index as names. For example, index 3 is
            // Shotgun, with a clip of 4 and damage of 40.
            int[] clips = { 1, 1, 6, 4, 30 };
            int[] damages = { 10, 20, 25, 40, 20 };
            var weapons = new EnemyWeapons[names.Length];
            GameObject bullet = GameObject.FindGameObjectWithTag(Tags.GameController).GetComponent<global::SceneManager>().BulletPlayer;
            for (int i = 0; i < names.Length; i++)
            {
                GameObject weapon = body.Child(names[i], 0.3f, 1.3f, 0.3f);
                weapon.Child("BulletSpawner", 0, 0, 0.5f).Child("MuzzleFlash").Inactive();
                // Indices 0 and 1, Fist and BaseballBat, get a disabled box collider and a
                // BatHandler, and are left with no bullet.
                if (i <= 1)
                {
                    weapon.Box(0.2f, 0.2f, 1, 0, true).enabled = false;
                    weapon.Add<BatHandler>();
                }
                weapons[i] = new EnemyWeapons
                {
                    Name = names[i], Weapon = weapon, FireSound = Clip(names[i] + "Fire"), ReloadSound = Clip(names[i] + "Reload"),
                    Bullet = i >= 2 ? bullet : null,
                    ClipSize = clips[i], BulletDamage = damages[i],
                };
            }

            GameObject aim = player.Child("Cube_Aim", 0, 1.6f, 0);
            aim.Add<FPSCamera>();
            GameObject fps = aim.Child("FPSCamera");
            fps.tag = Tags.FpsCamera;
            // The first-person camera starts disabled.
            fps.Add<Camera>(cam => cam.enabled = false);
            fps.Add<Raycaster>();
            GameObject com = player.Child("Cube_CenterOfMass", 0, 1, 0);
            // This offset of (0, 3, -6) matches the main camera's starting offset.
            player.Child("Cube_VehicleCameraPos", 0, 3, -6);

            player.Add<WeaponHandler>(w => w.Weapons = weapons);
            player.Add<DamageHandler>(d => { d.CoM = com; d.BloodFx = Effect("BloodFx"); d.HurtSounds = new[] { Clip("Hurt") }; });
            player.Add<PlayerHandler>();
            player.Add<RagdollHandler>(r => r.Ragdoll = Ragdoll("PlayerRagdoll"));

            // The player's transform is passed twice, as both arguments to FncTarget.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<VehicleCameraController>().FncTarget(player.transform, player.transform);
            return player;
        }
        #endregion
    }
}
