using UnityEngine;
using MB;

public enum EventStartType
{
	/// <summary>
	/// NONE is 4, so default(EventStartType) is INTERACT, not NONE.
	/// </summary>
	INTERACT = 0,          //Button interaction with a GameObject
	AUTOSTART = 1,         //Event starts when the game loads
	TRIGGER_ENTER = 2,     //Event starts when player enters trigger
	TRIGGER_EXIT = 3,      //Event time when player exits trigger
	NONE = 4,          //Event starts when player touches a GameObject
	KEY_PRESS = 5,
	DROP = 6
};
