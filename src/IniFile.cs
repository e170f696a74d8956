using System;
using System.Collections.Generic;
using System.IO;

// "[Section]" headers and "Key=Value" lines; names ignore case, ';' and '#' start comments.
public class IniFile
{
    Dictionary<string, string> mValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    // Throws when the file cannot be read.
    public void Load(string strPath)
    {
        string strSection = string.Empty;
        foreach (string strRaw in File.ReadAllLines(strPath))
        {
            string strLine = strRaw.Trim();
            int nPos = strLine.IndexOf('=');
            if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                strSection = strLine.Substring(1, strLine.Length - 2).Trim();
            else if (nPos > 0 && !strLine.StartsWith(";") && !strLine.StartsWith("#"))
                mValues[strSection + "\n" + strLine.Substring(0, nPos).Trim()] = strLine.Substring(nPos + 1).Trim();
        }
    }

    // string.Empty when the section or key is missing.
    public string GetKeyValue(string strSection, string strKey)
    {
        string strValue;
        return mValues.TryGetValue(strSection + "\n" + strKey, out strValue) ? strValue : string.Empty;
    }
}
