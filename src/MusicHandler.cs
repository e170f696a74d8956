using UnityEngine;

// Background music: one looping AudioSource on an object kept across scenes, playing the
// DataHolder music tracks by id (MUSIC_SEQ).
public class MusicHandler
{
    public float mBgmVolume = 1;
    AudioSource mSource;
    int mnCurrentID = -1;

    public MusicHandler()
    {
        GameObject obj = new GameObject("MusicHandler");
        Object.DontDestroyOnLoad(obj);
        mSource = obj.AddComponent<AudioSource>();
        mSource.loop = true;
        mSource.volume = mBgmVolume;
    }

    public void Play(int id)
    {
        mSource.clip = DataHolder.MusicClip(id).Load();
        mSource.Play();
        mnCurrentID = id;
    }

    public void Stop()
    {
        mSource.Stop();
        mnCurrentID = -1;
    }

    public void UnLoadMusic(int id)
    {
        if (id == mnCurrentID)
        {
            Stop();
            mSource.clip = null;
        }
        DataHolder.MusicClip(id).UnLoad();
    }

    public void SetBgmVolme(float fVolume)
    {
        mBgmVolume = fVolume;
        mSource.volume = fVolume;
    }

    // Changes the playing volume only; SetBgmVolme sets the player's choice.
    public void SetVolume(float fVolume)
    {
        mSource.volume = fVolume;
    }

    public float GetCurrentVolume()
    {
        return mSource.volume;
    }

    public int GetCurrentID()
    {
        return mnCurrentID;
    }
}
