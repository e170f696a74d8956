using UnityEngine;
/// <summary>
/// Fixed pool of m_nCacheSize inactive prefab copies that survive scene loads.
/// </summary>
[System.Serializable]
public sealed class ObjectCache
{
    public GameObject prefab;
    private GameObject[] m_objects;
    private int m_nCacheIndex;
    public int m_nCacheSize = 10;


    /// <summary>
    /// Must be called before GetNextObjectInCache; changing m_nCacheSize afterwards does not resize
    /// the pool.
    /// </summary>
    public void Init()
    {
        m_nCacheIndex = 0;
        m_objects = new GameObject[m_nCacheSize];
        for (int i = 0; i < m_nCacheSize; i++)
        {
            m_objects[i] = (GameObject)GameObject.Instantiate(prefab);
            GameObject.DontDestroyOnLoad(m_objects[i]);
            m_objects[i].SetActive(false);
            m_objects[i].name += i;
        }
    }

    public GameObject GetNextObjectInCache()
    {
        GameObject item = null;

        // Takes the first inactive object from the cache index on; when every object is active
        // the index comes back to the oldest one, which is reused.
        for (int i = 0; i < m_nCacheSize; i++)
        {
            item = m_objects[m_nCacheIndex];
            if (!item.activeSelf)
                break;

            m_nCacheIndex = (m_nCacheIndex + 1) % m_nCacheSize;
        }

        // A full pool makes the active object be passed to Spawner.Destroy, then returns that same
        // object.
        if (item.activeSelf)
        {
            item = m_objects[m_nCacheIndex];
            Debug.LogWarning("Spawn of" + prefab.name + "Exceeds cache size of" + m_nCacheSize);
            Spawner.Destroy(item);
        }

        m_nCacheIndex = (m_nCacheIndex + 1) % m_nCacheSize;
        return item;
    }

}
