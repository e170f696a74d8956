using UnityEngine;

// The model shown while a character is created (a prefab under Resources); one at a time.
public class CAvatar
{
    GameObject mObjModel;

    public GameObject CreateModel(string strName)
    {
        Destroy();
        GameObject prefab = Resources.Load(strName, typeof(GameObject)) as GameObject;
        if (prefab != null)
        {
            mObjModel = (GameObject)Object.Instantiate(prefab);
        }
        return mObjModel;
    }

    public void Destroy()
    {
        if (mObjModel != null)
        {
            Object.Destroy(mObjModel);
        }
        mObjModel = null;
    }
}
