/*
 * Holds inspector-assigned objects for static lookup by name and, on Awake, passes two inspector
 * strings to other systems.
 */
using UnityEngine;

public class GameRef : MonoBehaviour
{
    /// <summary>
    /// Linear scan returning the first non-null match, or null; needs Awake to have run first.
    /// </summary>
    public static GameObject GetRef(string name)
    {
        foreach (GameObject go in s_instance.gameObjRef)
        {
            if (go != null && go.name == name)
            {
                return go;
            }
        }
        return null;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        s_instance = this;
        GamePro_Update.KEY = UpdateKEY;
        BattleDll.BattleSpace.szKey = XmlKey;
    }
    
    private static GameRef s_instance;
    public GameObject[] gameObjRef;
    public string UpdateKEY;
    public string XmlKey;
}
