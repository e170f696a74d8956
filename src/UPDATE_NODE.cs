/// <summary>
/// Describes one update segment: remote version, local version, file path and name. The constructor
/// takes the local version last, after the path and name.
/// </summary>
public struct UPDATE_NODE
{
    public int m_nVersion;              // 更新段版本号
    public int m_nLocalVersion;
    public string m_strPath;            // 更新文件路径
    public string m_strName;            // 更新文件名

    public UPDATE_NODE(int nVersion, string strPath, string strName, int nLocalVersion)
    {
        m_nVersion = nVersion;
        m_strPath = strPath;
        m_strName = strName;
        m_nLocalVersion = nLocalVersion;
    }

    public int GetVersion()
    {
        return m_nVersion;
    }
}
