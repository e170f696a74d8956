/*
 * Lists C# script type names as a fixed public static string array; the code here only stores
 * them.
 */
using UnityEngine;

//加入所有使用c#脚本的名字，用于flash资源（SWF）反射使用
public class UIUserDefine
{
    public static string[] nguiUserScripts = 
    {
        "WndMainChat", 
        "WndChat", 
        "UIQuestInfo", 
        "UIRookieGuide",
        "UILogo",
        "UIRoleCreate",
        "UIMessageBox",

        "UITK2DChooseSoldier", 
        "UISoldierDrag",

        "SoldierDrag",
        "UICreatureBoard",
    };
}
