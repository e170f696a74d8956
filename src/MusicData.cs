using System;

// The music tracks, one per MUSIC_SEQ value, in that order.
public class MusicData
{
    public MusicClip[] music = new MusicClip[0];

    public MusicData()
    {
        foreach (string strName in Enum.GetNames(typeof(MUSIC_SEQ)))
        {
            music = ArrayHelper.Add(new MusicClip("Audio/Music/" + strName), music);
        }
    }
}
