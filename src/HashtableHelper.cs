/*
 * Builds small Hashtables for UI messages. Each table holds a title under XMLHandler.NODE_NAME,
 * optionally content under XMLHandler.CONTENT, and optionally an id under "id". The overloads that
 * take an id build the base table first and then add one key.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Hashtable帮助类
/// </summary>
public class HashtableHelper
{
    /// <summary>
    /// 构建一个只有标题和内容的Hashtable（用于：不需要id的ui显示如：警告框,充值警告框）
    /// </summary>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <returns></returns>
	public static Hashtable GetContentHashtable(string title, string content)
	{
		Hashtable content_hash = new Hashtable();
		// Hashtable.Add throws if the key is already present. Each builder starts from a fresh
		// table, so the keys are added only once.
		content_hash.Add( XMLHandler.NODE_NAME, title);
		content_hash.Add( XMLHandler.CONTENT, content);
		return content_hash;
	}
    /// <summary>
    /// 构建一个有标题，内容，和id的Hashtable（用于需要id信息的ui显示如：警告框，开始teach的消息）
    /// </summary>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Hashtable GetContentHashtable(string title, string content, int id)
    {
        Hashtable content_hash = HashtableHelper.GetContentHashtable(title, content);
        // The id is stored as its decimal string, so 7 becomes "7" rather than a boxed int, and
        // readers must parse it back.
        content_hash.Add("id", id.ToString());
        return content_hash;
    }

    public static Hashtable GetTitleHashtable(string title)
    {
        Hashtable content_hash = new Hashtable();
        content_hash.Add(XMLHandler.NODE_NAME, title);
        return content_hash;
    }

    public static Hashtable GetTitleHashtable(string title, int id)
    {
        Hashtable content_hash = HashtableHelper.GetTitleHashtable(title);
        content_hash.Add("id", id.ToString());
        return content_hash;
    }
}
