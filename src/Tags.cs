/*
 * Collects tag name strings, grouped by comments, for finding and comparing tagged objects. Unity
 * tag checks need an exact, case-sensitive match, so each value must equal a tag defined in the
 * project.
 */
using UnityEngine;

public class Tags : MonoBehaviour {
	
	//Components
	public const string GameController = "GameController";
	public const string Canvas = "Canvas";
	public const string Player = "Player";
	public const string Enemy = "Enemy";
    public const string Ground = "Ground";
    public const string Building = "Building";
    public const string VehicleSpawner = "VehicleSpawner";
    /// <summary>
    /// An object carries a single tag, so checking for Bullet will not match objects tagged
    /// BulletPlayer or BulletEnemy.
    /// </summary>
    public const string Bullet = "Bullet";
    public const string BulletPlayer = "BulletPlayer";
    public const string BulletEnemy = "BulletEnemy";

    public const string Cop = "Cop";
		
	public const string Police = "Police";
    public const string Audience = "Audience";
    public const string PoliceCar = "PoliceCar";
	public const string PoliceSpawner = "PoliceSpawner";
    public const string GameAudio = "GameAudio";

    //Cameras
    public const string MainCamera = "MainCamera";
    public const string FpsCamera = "FpsCamera";

    public const string Cycle = "Cycle";
    public const string Bike = "Bike";
    public const string Vehicle = "Vehicle";
    public const string PlayerBike = "PlayerBike";
    public const string PlayerBikeCenter = "PlayerBikeCenter";
    public const string PlayerVehicle = "PlayerVehicle";
    /// <summary>
    /// Has the same value as Vehicle, so both constants select the same objects.
    /// </summary>
    public const string CivilianVehicle = "Vehicle";
    /// <summary>
    /// The tag string is "Pedestrian", which is not the member name.
    /// </summary>
    public const string CivilianPedestrian = "Pedestrian";

    public const string GroundMatManager = "GroundMatManager";

    public const string DirectionalArrow = "DirectionalArrow";
    public const string PlayerVehicleSpawner = "PlayerVehicleSpawner";
}
