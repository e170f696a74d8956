using UnityEngine;

// The model shown while a character is created; one at a time.
public class CAvatar
{
    GameObject mObjModel;

    public GameObject CreateModel(string strName)
    {
        Destroy();
        mObjModel = TK2DExport.CreateModel(strName);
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
