/*
 * Plain record for one preload request: an asset, a prefab, a count and a script.
 */
namespace MB
{
    // 预加载资源
    public class PreLoadData
    {
        public string strAsset;     // 资源
        public string prefab;       // 预制体
        public int num;             // 加载数量
        public string script;       // 加载控制脚本

        public PreLoadData()
        {
        }
    }
}
