/*
 * Serializable per-weapon settings for an enemy: the model, fire and reload sounds, bullet prefab
 * and spawn point, offset, clip size, spread, lifetime, shot delay and damage, all editable in the
 * Inspector.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
public class EnemyWeapons {

	public string Name;
	public GameObject Weapon = null;
	public AudioClip FireSound;
	public AudioClip ReloadSound;
	public GameObject Bullet = null;
	public Transform BulletSpawner = null;
	public Vector2 BulletOffset;
	public int ClipSize = 10;
	public float BulletSpread = 100.0f;
	public float BulletLifeTime;
	public float BulletShootingDelay = 5.0f;
	public int BulletDamage = 10;
}

/// <summary>
/// In the order EnemyHandler indexes its Weapons.
/// </summary>
public enum EnemyWeaponType
{
    Fist,
    Bat,
    Pistol,
    Shotgun,
    Rifle
}
