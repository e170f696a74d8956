/*
 * Classifies type names from layout XML as base controls, appended components or user scripts, and
 * maps legacy names onto current ones. The lists are fixed string arrays, and lookups are exact,
 * case-sensitive matches.
 */
using System;
using System.Collections.Generic;

public class NGUIXmlDefine
{
  enum ScriptType
  {
    NGUIBASE = 0,  //ngui基本布局控件
    NGUIEXTRA = 1, //ngui拓展控件
    NGUIUSER = 2,  //自定义控件
  }

  /// <summary>
  /// Includes legacy names such as UISlicedSprite, which TranslateType maps to UISprite.
  /// </summary>
  private static string[] nguiBaseScript = new string[]
  {
    "UIPanel",
    "UILabel",
    "UISprite",
    "UIInput",
    "UIScrollBar",
    "UIButton",
    "UIImageButton",
    "UISlider",
    "UIAnchor",
    "tk2dSprite",
    "tk2dAnimatedSprite",
    "UISlicedSprite",
    "UITiledSprite",
    "UIFilledSprite",
  };
  private static string[] nguiExtraScript = new string[]
  {
    "UIGrid",
    "UIPlaySound",
    "UIToggle",
    "UIScrollView",
    "UIDragScrollView",
    "UIPlayTween",
    "UIButtonScale",
    "UIButtonOffset",
    "UIButtonColor",
    "UIPopupList",
    "UIButtonMessage",
    "TweenScale",
    "TweenColor",
    "UICenterOnChild",
    "TweenRotation",
    "TweenAlpha",
    "TweenPosition",
    "UIStretch",
    "UITable",
    "UIMessage",
    "NcBillboard",
    "NcSimpleBillboard",
    "UIButtonSound",
    "UICheckbox",
    "UIDraggablePanel",
    "UIDragPanelContents",
    "UIButtonTween",
  };
  public static readonly string GAMEOBJ = "Gameobject";
  /// <summary>
  /// Returns the array itself, so a caller that writes into it changes later IsNGUIBaseScript
  /// results.
  /// </summary>
  public static string[] GetBaseScripts()
  {
    return nguiBaseScript;
  }
  /// <summary>
  /// Builds a new array with the extra scripts first, then the user scripts; with two user scripts
  /// the result has 29 entries and the user ones start at index 27.
  /// </summary>
  public static string[] GetAppendScripts()
  {
    string[] scripts = new string[NGUIXmlDefine.nguiExtraScript.Length + UIUserDefine.nguiUserScripts.Length];
    NGUIXmlDefine.nguiExtraScript.CopyTo(scripts, 0);
    UIUserDefine.nguiUserScripts.CopyTo(scripts, NGUIXmlDefine.nguiExtraScript.Length);
    return scripts;
  }
  public static bool IsNGUIBaseScript(string scriptName)
  {
    return IsScript(scriptName, nguiBaseScript);
  }
  public static bool IsNGUIExtraScript(string scriptName)
  {
    return IsScript(scriptName, nguiExtraScript);
  }
  public static bool IsNGUIUserScript(string scriptName)
  {
    return IsScript(scriptName, UIUserDefine.nguiUserScripts);
  }
  /// <summary>
  /// A null name matches nothing and returns false.
  /// </summary>
  private static bool IsScript(string name, string[] scripts)
  {
    foreach (string script in scripts)
      if (name == script)
        return true;
    return false;
  }
  //类型为特殊类型
  public static bool IsSpecialScript(string name)
  {
    return name == "UIButtonTween"
      || name == "UIMessage"
      || name == "UIPlayTween";
  }
  /// <summary>
  /// Unknown names pass through unchanged, and every translated name is itself in the base or extra
  /// list; for example "UICheckbox" becomes "UIToggle" and "UITiledSprite" becomes "UISprite".
  /// </summary>
  public static string TranslateType(string inType)
  {
    if (inType == "UIButtonSound")
      return "UIPlaySound";
    else if (inType == "UICheckbox")
      return "UIToggle";
    else if (inType == "UIButtonTween")
      return "UIPlayTween";
    else if (inType == "UISlicedSprite"
      || inType == "UITiledSprite"
      || inType == "UIFilledSprite")
      return "UISprite";
    else if (inType == "UIDraggablePanel")
      return "UIScrollView";
    else if (inType == "UIDragPanelContents")
      return "UIDragScrollView";
    else return inType;
  }
}
