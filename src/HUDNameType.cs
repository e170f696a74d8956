/*
 * Chooses whether a HUD name shows the character, class or status.
 */
using UnityEngine;
using MB;

public enum HUDNameType
{
	CHARACTER,
	CLASS,
	STATUS
}
