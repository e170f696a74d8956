using System.Xml.Serialization;
using UnityEngine;

// Generic class to store data that persists between scenes

public class DataHolder
{
	// The single instance of this class
    static DataHolder instance;

    /// <summary>
    /// Private, so only Instance creates the object, and it registers itself as the single
    /// instance.
    /// </summary>
    private DataHolder()
    {
        if (instance != null)
        {
            Debug.Log("There is already an instance of DataHolder!");
            return;
        }
        instance = this;
		// Init static variables
		Init();
    }

	public void Init()
	{
		music = new MusicData();
	}
	
	public static DataHolder Instance ()
	{
		// Created on first use. As a plain static rather than a MonoBehaviour, it survives scene
		// loads.
		if (instance == null) {
            new DataHolder();
        }
		return instance;
	}

	public static MusicData Music()
    {
        return Instance().music;
    }

    public static MusicClip MusicClip(int index)
    {
        return Instance().music.music[index];
    }
    
    private MusicData music; 

}
