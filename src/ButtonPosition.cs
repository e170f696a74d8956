/*
 * Lists six button anchors: top row 0–2 and bottom row 3–5.
 */
#pragma warning disable 162 // Warning CS0162: Unreachable code detected

public enum ButtonPosition
{
	TOP_LEFT = 0,
	TOP_CENTER = 1,
	TOP_RIGHT = 2,
	BOTTOM_LEFT = 3,
	BOTTOM_CENTER = 4,
	BOTTOM_RIGHT = 5,
};
