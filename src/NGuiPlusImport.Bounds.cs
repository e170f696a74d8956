using UnityEngine;

public partial class NGuiPlusImport
{
	// "Collider" is the box centre and size, "cx,cy,cz,sx,sy,sz" (brackets allowed); anything else
	// means no collider.
	public static bool GetBounds(string str, out Bounds bounds)
	{
		bounds = new Bounds();
		string [] val = str.Replace("(", "").Replace(")", "").Split(',');
		if(val.Length < 6) return false;
		bounds.center = new Vector3(float.Parse(val[0]),float.Parse(val[1]),float.Parse(val[2]));
		bounds.size = new Vector3(float.Parse(val[3]),float.Parse(val[4]),float.Parse(val[5]));
		return true;
	}
}
