// The enemies: the city's marine soldiers (legacy clips) and the mission 3 scene with its gang environments.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Two soldiers south of the start, one patrolling and one standing; their colliders are on
        /// the Ignore Raycast layer, as they take no bullets.
        /// </summary>
        static void Marines()
        {
            // The route object's two children at x = -5 and x = 5, both at z = -45, are the points
            // the patrolling marine gets; the first point is also where that marine is placed.
            Transform route = Go("MarineRoute").transform;
            Go("RoutePoint (0)", route, -5, 0, -45);
            Go("RoutePoint (1)", route, 5, 0, -45);
            // One bullet prefab is built here and handed to both marines. It is made with the
            // active flag set, while the prefabs that GameController builds for the pools start
            // inactive.
            GameObject bullet = Bullet("MarineBullet", BulletHandler.BulletTypes.EnemyBullet, true);
            Marine("Marine (1)", -5, -45, EnemyType1.Patrol, route, bullet);
            Marine("Marine (2)", 3, -50, EnemyType1.Stationary, null, bullet);
        }

        static void Marine(string name, float x, float z, EnemyType1 type, Transform route, GameObject bullet)
        {
            // The marine is made with no parent, at world height 0, and gets the Enemy tag.
            GameObject marine = Go(name, null, x, 0, z, Tags.Enemy);
            marine.layer = 2;
            marine.Add<CharacterController>(c => c.height = 1.8f);
            Animation clips = marine.Add<Animation>();
            // Every clip is added under its own name, so code that plays the marine by a clip name
            // finds it here.
            foreach (string clip in new[] { "Idle", "Walk", "Run", "Crouch Idle", "Firing1" })
            {
                // Each clip loops and is empty. "Firing1" lasts 0.05 s and all the others last 1
                // s, so at normal speed one Firing1 cycle runs 20 times a second.
                var c = new AnimationClip { name = clip, loop = true, length = clip == "Firing1" ? 0.05f : 1f };
                // The event sits halfway through Firing1. Unity calls a method named
                // FncFireEnemyBullet on the marine's components once per loop, which is about 20
                // calls per second while the marine fires.
                if (clip == "Firing1") c.AddEvent(0.025f, "FncFireEnemyBullet");
                clips.AddClip(c, clip);
            }
            foreach (string part in new[] { "marine_body_low", "marine_eq_low", "marine_helmet_low" }) marine.Child(part).Look("Camo");
            // The spawner sits 1.4 up and 0.5 forward of the marine's origin, and it is handed to
            // EnemyMarine below.
            GameObject spawner = marine.Child("EnemyBulletSpawner", 0, 1.4f, 0.5f);
            marine.Add<EnemyMarine>(m =>
            {
                m.UnitType = type;
                m.EnemyRoute = route;
                // The script gets a fresh material array holding Camo and Desert, while the three
                // body meshes above all start with Camo.
                m.SoldierMaterials = new[] { Mat("Camo"), Mat("Desert") };
                m.Bullet = bullet;
                m.EnemyBulletSpawner = spawner;
            });
        }

        static void Mission3()
        {
            // The canvas is built under the Scene2 name.
            Common(global::Scenes.Scene2);
            Ground();
            // GameController must come before Player, because Player reads the player bullet
            // prefab from the GameController's SceneManager.
            GameObject gc = GameController(120);
            GameObject player = Player(0, 0);
            Go("MiniMapCanvas2D").Add<Canvas>();
            // The two environments sit 60 units apart along x, at x = 0 and x = 60.
            GameObject[] environments = { GangEnvironment("Environment (1)", 0), GangEnvironment("Environment (2)", 60) };
            // ObjectPooler fills its pools in Start from SceneManager's bullet prefabs, which the
            // GameController call above has already set.
            gc.Add<ObjectPooler>();
            gc.Add<Mission3Manager>().MissionEnvironments = environments;
        }

        /// <summary>Child 0 is the player's spot; the "Enemy" child holds the gang, with a wall to hide behind.</summary>
        static GameObject GangEnvironment(string name, float x)
        {
            // The environment is made with no parent, so its children's positions below are
            // offsets from (x, 0, 0).
            GameObject env = Go(name, null, x, 0, 0);
            // PlayerPos is created first so that it is child 0. Creating anything before it would
            // move it to another index.
            env.Child("PlayerPos");
            // The wall is tagged Building.
            env.Child("Wall", 8, 0, 10).Box(4, 3, 1, 1.5f).gameObject.tag = Tags.Building;
            GameObject enemies = env.Child("Enemy");
            Gangster(enemies, "Gangster (1)", -2, 20);
            Gangster(enemies, "Gangster (2)", 2, 20);
            return env;
        }

        static void Gangster(GameObject group, string name, float x, float z)
        {
            // Each gangster is placed 20 forward of its group, so from the player's spot at the
            // environment origin it is about 20 units away.
            GameObject unit = group.Child(name, x, 0, z).Rotated(180);
            unit.tag = Tags.Enemy;
            unit.Add<CharacterController>(c => c.height = 1.8f);
            unit.Add<Animator>(a => a.runtimeAnimatorController = Controller.Enemy);
            unit.Add<AudioSource>();
            GameObject eye = unit.Child("EyeSight", 0, 1.6f, 0);
            // The sight trigger has a radius of 15. The eye sits at about (±2, 1.6, 20), some 20
            // units from PlayerPos, so a player standing there starts outside it.
            eye.Add<SphereCollider>(s => { s.radius = 15; s.isTrigger = true; });
            eye.Add<EnemyEyeSight>();
            string[] names = { "Fist", "Bat", "Pistol", "Shotgun", "Rifle" };
            var weapons = new EnemyWeapons[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // All five weapons share one mount point, and each gets its own spawner and an
                // inactive muzzle flash.
                GameObject weapon = unit.Child(names[i], 0.3f, 1.3f, 0.3f);
                GameObject spawner = weapon.Child("BulletSpawner", 0, 0, 0.5f);
                spawner.Child("MuzzleFlash").Inactive();
                // Every weapon deals 10 damage with a shooting delay of 3, and its sound clip name
                // is the weapon name plus "Fire", for example "PistolFire".
                weapons[i] = new EnemyWeapons { Name = names[i], Weapon = weapon, BulletSpawner = spawner.transform, FireSound = Clip(names[i] + "Fire"), BulletDamage = 10, BulletShootingDelay = 3 };
            }
            // The unit starts with the Pistol weapon type, and the five entries above are kept in
            // the order Fist, Bat, Pistol, Shotgun, Rifle.
            unit.Add<EnemyHandler>(h => { h.EyeSight = eye; h.Weapons = weapons; h.UnitWeaponType = EnemyWeaponType.Pistol; });
            // The chained assignment sets both TotalHealth and CurrentHealth to 50.
            unit.Add<DamageHandler>(d => { d.CoM = unit.Child("CoM", 0, 1, 0); d.BloodFx = Effect("BloodFx"); d.HurtSounds = new[] { Clip("Grunt") }; d.TotalHealth = d.CurrentHealth = 50; });
        }
    }
}
