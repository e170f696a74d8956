namespace BattleDll
{
    // Paths the loaders share (EnvPath is the persistent folder after InitEnv) and the XML key hook.
    public static class BattleSpace
    {
        public static string EnvPath;
        public static string EnvLuaPath;
        public static string szKey;
    }
}
