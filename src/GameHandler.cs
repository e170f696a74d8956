using UnityEngine;

// Game-wide handlers that live across scenes; the music handler is made on first use, since
// GameProcedure.InitEnv needs it before Start.
public class GameHandler
{
    static GameHandler instance;
    MusicHandler mMusicHandler;

    GameHandler()
    {
        if (instance != null)
        {
            Debug.Log("There is already an instance of GameHandler!");
            return;
        }
        instance = this;
    }

    public static GameHandler Instance()
    {
        if (instance == null)
        {
            new GameHandler();
        }
        return instance;
    }

    public static MusicHandler GetMusicHandler()
    {
        GameHandler handler = Instance();
        if (handler.mMusicHandler == null)
        {
            handler.mMusicHandler = new MusicHandler();
        }
        return handler.mMusicHandler;
    }
}
