using UnityEngine;
//NOTE: Name variables in such a way that complete name can be obtained from auto suggestion provided by
//your IDE (e.g. MonoDevelop or Visual Studio). Then you won't need to remember variable name.
//E.g. to have two sets of deadliness of a gun (one for sp_player) and other for terrorist, complete names for
//these variables might be spPlayerMaxDeadliness and terroristMaxDeadliness. In this way you can avoid any
//confusion in name e.g. you won't end up ding something like "maxDeadliness_Player"
public class Values : MonoBehaviour
{
    //Gun
    public const int NumberOfGuns = 4;

    //Misson
    public const int NumberOfLevels = 20;
    /// <summary>
    /// The starting money covers every gun price combined: 50 + 800 + 2200 + 4800 + 8000 = 15850.
    /// </summary>
    public const int GameStartMoney = 60000;

    /// <summary>
    /// Awareness rises from 0 to 2, so the order of these values carries meaning.
    /// </summary>
    public const int EnemyCannotSeePlayer = 0;
    public const int EnemyWarned = 1;
    public const int EnemySeePlayer = 2;

    /// <summary>
    /// Pass/fail and on/off are stored as ints 1/0 so they fit integer saved settings.
    /// </summary>
    public const int MissionPassed = 1;
    public const int MissionFailed = 0;

    public const int MissionId1 = 1;
    public const int MissionId2 = 2;
    public const int MissionId3 = 3;

    public const int MissionOn = 1;
    public const int MissionOff = 0;

    /// <summary>
    /// Prize N pairs with MissionIdN, so the rewards are 200, 500 and 1000.
    /// </summary>
    public const int PrizeMission1 = 200;
    public const int PrizeMission2 = 500;
    public const int PrizeMission3 = 1000;
    


    public const int PriceGun1 = 50;
    public const int PriceGun2 = 800;
    public const int PriceGun3 = 2200;
    public const int PriceGun4 = 4800;
    public const int PriceGun5 = 8000;

    /// <summary>
    /// There are seven hint strings.
    /// </summary>
    public const string Hint1 = "Hint: Complete missions to earn money.";
    public const string Hint2 = "Hint: You can earn money by hitting civilian vehicles with your vehicle.";
    public const string Hint3 = "Hint: To snatch a vehicle get close to it.";
    public const string Hint4 = "Hint: Hit civilians to get their money.";
    public const string Hint5 = "Hint: Drag on the centre of the screen to view around.";
    public const string Hint6 = "Hint: Earn extra money by watching videos.";
    public const string Hint7 = "Hint: To jump double tap on sprint button.";
}
