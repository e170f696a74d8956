using UnityEngine;

// One music track: its Resources path and the clip once loaded.
public class MusicClip
{
    string mstrPath;
    AudioClip mClip;

    public MusicClip(string strPath)
    {
        mstrPath = strPath;
    }

    public AudioClip Load()
    {
        if (mClip == null)
        {
            mClip = Resources.Load(mstrPath, typeof(AudioClip)) as AudioClip;
        }
        return mClip;
    }

    public void UnLoad()
    {
        if (mClip != null)
        {
            Resources.UnloadAsset(mClip);
        }
        mClip = null;
    }
}
