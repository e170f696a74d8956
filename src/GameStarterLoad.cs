/*
 * Picks one of two starter prefabs by screen aspect, keeping it alive across scenes and recording
 * a bottom offset for shorter screens.
 */
using UnityEngine;

public class GameStarterLoad : MonoBehaviour
{
    public static float s_Anchor;           //  屏幕底部偏移
    public static bool s_bCancelAnchor = false;  //  本身存在比例适配

    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);

        prefab1.name = "GameStarterPrefab";
        prefab2.name = "GameStarterPrefab";

        // Height 1024, width 768 gives 1.333, so prefab2 wins and s_Anchor = 1 - 1.333/1.5 ≈
        // 0.111.
        if ((float)Screen.height / Screen.width >= 1.5f)
        {
            s_bCancelAnchor = true;
            prefab1.SetActive(true);
            Destroy(prefab2);
        }
        else
        {
            s_bCancelAnchor = false;
            s_Anchor = (1 - ((float)Screen.height / Screen.width) / 1.5f);      
            prefab2.SetActive(true);
            Destroy(prefab1);
        }
    }

	public GameObject prefab1;
    public GameObject prefab2;  
}
