// Client cache of game data for one stay in the main state; Clear drops it, so the next
// Instance() starts empty.
public class CDataPool
{
    static CDataPool s_Instance = null;

    public static CDataPool Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CDataPool();
        }
        return s_Instance;
    }

    public void Clear()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
