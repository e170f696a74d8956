/*
 * Names what a HUD click opens, from nothing to the battle menu.
 */
using UnityEngine;

public enum HUDClick
{
	NONE,
	INTERACT,
	MENU,
	MENUSCREEN,
	BATTLEMENU
};
