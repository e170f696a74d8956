/*
 * Separates button and key input by press or release.
 */
using UnityEngine;

public enum InputHandling
{
	BUTTON_DOWN,
	BUTTON_UP,
	KEY_DOWN,
	KEY_UP
};
