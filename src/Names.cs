using UnityEngine;

//NOTE: Name variables in such a way that complete name can be obtained from auto suggestion provided by
//your IDE (e.g. MonoDevelop or Visual Studio). Then you won't need to remember variable name.
//E.g. to have two sets of deadliness of a gun (one for sp_player) and other for terrorist, complete names for
//these variables might be spPlayerMaxDeadliness and terroristMaxDeadliness. In this way you can avoid any
//confusion in name e.g. you won't end up ding something like "maxDeadliness_Player"
public class Names : MonoBehaviour {

	/// <summary>
	/// Each value is a saved-setting key. Renaming a string leaves data already saved under the old
	/// key unreachable.
	/// </summary>
	public const string FirstGameRun = "FirstGameRun";
	
	public const string CurrentMoney = "CurrentMoney";
    public const string MoneyInBank = "MoneyInBank";

    public const string CurrentLevelId = "CurrentLevelId";
	
    public const string UnlockedLevelId = "UnlockedLevelId";
	
	public const string CurrentWeaponLevel = "CurrentWeaponLevel";
	
    public const string RateUsPopup = "RateUsPopup";

    /// <summary>
    /// These must match the names of the axes they are looked up by, character for character.
    /// </summary>
    public const string Horizontal = "Horizontal";
    public const string Vertical = "Vertical";

    public const string IsMissionPassed= "IsMissionPassed";

    public const string MissionStatus = "MissionStatus";

    public const string TempGunId = "TempGunId";

    public const string CurrentGunId = "CurrentGunId";

    /// <summary>
    /// There is one key per gun, matching Values.NumberOfGuns = 4. Adding a gun needs a new key
    /// here too.
    /// </summary>
    public const string StateGun1 = "StateGun1";
    public const string StateGun2 = "StateGun2";
    public const string StateGun3 = "StateGun3";
    public const string StateGun4 = "StateGun4";

    public const string KeyVignetteVal = "KeyVignetteVal";
    public const string KeyColorVal = "KeyColorVal";
    public const string KeyRain = "KeyRain";
}
