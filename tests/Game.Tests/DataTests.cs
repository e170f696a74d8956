/*
 * GameFolder gives each test a fresh temp folder as UNITY_PERSISTENT_PATH, sets http_proxy unless
 * one is already set, and adds a GameProcedure. Its Dispose puts both variables back and deletes
 * the folder. DataTests writes XML under that folder, then checks the XML tree loader and how
 * user-table reads behave after an edit, a reload and a delete.
 */
using System;
using System.Collections;
using System.IO;
using BattleDll;
using UnityEngine;
using Xunit;

// A fresh persistent folder with a GameProcedure woken on it, as the start scene wakes it (its
// InitEnv points the data paths there). Error reports go to a closed local port.
public class GameFolder : IDisposable
{
    /// <summary>
    /// Dir has no trailing separator; Write appends paths as given, so each path starts with "/".
    /// </summary>
    public readonly string Dir = Directory.CreateTempSubdirectory("rules36-").FullName;
    readonly string oldPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
    /// <summary>
    /// Field initialisers run before the constructor body, so both old values are read before the
    /// constructor changes them.
    /// </summary>
    readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");

    public GameFolder()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", Dir);
        // An http_proxy that is already set is kept.
        if (string.IsNullOrEmpty(oldProxy))
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        new GameObject("GameProcedure").AddComponent<GameProcedure>();
    }

    public void Write(string path, string text)
    {
        path = Dir + path;
        // Missing parent folders are created first, then the file is written or overwritten.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", oldPath);
        // Putting back an old value of null removes the variable, as SetEnvironmentVariable does
        // with null.
        Environment.SetEnvironmentVariable("http_proxy", oldProxy);
        Directory.Delete(Dir, true);
    }
}

/// <summary>
/// Each test gets its own GameFolder through the base constructor, and xUnit's Dispose call removes
/// it.
/// </summary>
public class DataTests : GameFolder
{
    string UserDir
    {
        // The per-account data folder, named by GameProcedure.GetAccount().
        get { return "/StreamingAssets/xml/data/" + GameProcedure.GetAccount() + "/"; }
    }

    // The account's "mail" table with rows 1 and 2, (re)loaded the way a sign-in reloads it.
    void LoadMail()
    {
        Write("/StreamingAssets/xml/data/AllData.xml", "<AllData><t File=\"mail\" type=\"USER\"/></AllData>");
        Write(UserDir + "mail.xml", "<Data><Item id=\"1\" title=\"A\"/><Item id=\"2\" title=\"B\"/></Data>");
        // Instance() comes first, then ReLoadUserData reads the files just written.
        DataMgr.Instance();
        DataMgr.ReLoadUserData();
    }

    [Fact]
    public void XmlTreeHasStringAttributesAndChildListsOnlyWhereThereAreChildren()
    {
        // The text holds an XML declaration, a comment and two top-level elements. The C# \\n is a
        // backslash followed by n, and the assert expects it back unchanged.
        Write("/StreamingAssets/xml/ui/win.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!-- layout -->\n"
            + "<AllWnd><window_sysbarButton Type=\"UISprite\" Depth=\"3\"><Script Type=\"UIMessage\"/></window_sysbarButton>"
            + "<b Text=\"商店\\n\"/></AllWnd>\n<color r=\"1\"/>");

        // The path is given without ".xml". The result has one Hashtable per top-level element,
        // with NODE_NAME, attributes as strings, and NODES only when there are children. A missing
        // file gives an empty list.
        ArrayList doc = XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/ui/win");

        Assert.Equal(new[] { "AllWnd", "color" }, new[] { ((Hashtable)doc[0])[XMLHandler.NODE_NAME], ((Hashtable)doc[1])[XMLHandler.NODE_NAME] });
        ArrayList controls = (ArrayList)((Hashtable)doc[0])[XMLHandler.NODES];
        Hashtable button = (Hashtable)controls[0], label = (Hashtable)controls[1];
        Assert.Equal("window_sysbarButton", button[XMLHandler.NODE_NAME]);
        Assert.Equal("3", button["Depth"]);
        Assert.Equal("Script", ((Hashtable)((ArrayList)button[XMLHandler.NODES])[0])[XMLHandler.NODE_NAME]);
        Assert.Equal("商店\\n", label["Text"]);
        Assert.False(label.ContainsKey(XMLHandler.NODES));
        Assert.Empty(XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/ui/missing"));
    }

    [Fact]
    public void ReadsAfterReloadOrDeleteSeeTheCurrentRows()
    {
        LoadMail();
        Assert.Equal("A", GameProcedure.GetData("mail", 1, "title"));
        GameProcedure.SetLocalData("mail", "1", "title", "unsaved");
        Assert.Equal("unsaved", GameProcedure.GetData("mail", 1, "title"));

        // Reloading brings back "A" from mail.xml, so the value set by SetLocalData did not reach
        // the file.
        DataMgr.ReLoadUserData();
        Assert.Equal("A", GameProcedure.GetData("mail", 1, "title"));

        GameProcedure.DelLocalData("mail", "1");
        // Once the row is deleted, its field reads as an empty string. GetData takes the id as an
        // int, while SetLocalData and DelLocalData take it as a string.
        Assert.Equal("", GameProcedure.GetData("mail", 1, "title"));
    }
}
