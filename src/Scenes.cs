using UnityEngine;

//NOTE: Name variables in such a way that complete name can be obtained from auto suggestion provided by
//your IDE (e.g. MonoDevelop or Visual Studio). Then you won't need to remember variable name.
//E.g. to have two sets of deadliness of a gun (one for sp_player) and other for terrorist, complete names for
//these variables might be spPlayerMaxDeadliness and terroristMaxDeadliness. In this way you can avoid any
//confusion in name e.g. you won't end up ding something like "maxDeadliness_Player"
public class Scenes : MonoBehaviour {
	
	/// <summary>
	/// Each string must match a scene name in the build settings exactly, spaces included.
	/// </summary>
	public const string MainMenu = "S0_MainMenu";
	public const string SelectLevel = "S0_SelectLevel";
    /// <summary>
    /// Scene0 to Scene2 count from zero, so Scene2 is the "Mission 3" scene.
    /// </summary>
    public const string Scene0 = "S1_GamePlay Harbor";
	public const string Scene1 = "S1_GamePlay City";
	public const string Scene2 = "S1_GamePlay Mission 3";
}
