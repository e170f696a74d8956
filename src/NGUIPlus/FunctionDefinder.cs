/*
 * Maps names to registered callbacks and invokes them from call text such as "SetLevel(3)". The
 * Define methods store each delegate in one dictionary on a lazily created singleton, tagged with
 * its signature. Run parses the text into a name and a comma-split argument array kept in instance
 * fields, looks up the entry and casts the delegate by its tag. It then converts arguments by
 * position. The GetParam helpers read that parsed state, so they are only meaningful right after
 * ParseValues within Run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace NGUIPlus
{
  public class FunctionDefinder
  {
    public static FunctionDefinder s_Instance;
    /// <summary>
    /// Tag stored next to each delegate so Run knows which cast and which argument conversions to
    /// apply.
    /// </summary>
    enum DELEGATE_TYPE
    {
      DELEGATE_VOID = 0,
      DELEGATE_I = 1,
      DELEGATE_II = 2,
      DELEGATE_B = 3,
      DELEGATE_S = 4,
      DELEGATE_SB = 5,
    }
    private class ObjDelegate
    {
      public ObjDelegate(DELEGATE_TYPE type, object obj)
      {
        this.type = type;
        this.obj = obj;
      }
      public DELEGATE_TYPE type { get; private set; }
      public object obj { get; private set; }
    }

    /// <summary>
    /// Keys are the exact, case-sensitive text before '(' in a call.
    /// </summary>
    private Dictionary<string, ObjDelegate> mMapDelegateObj = new Dictionary<string, ObjDelegate>();
    /// <summary>
    /// Reset to null at the start of every ParseValues call and overwritten by each successful
    /// parse.
    /// </summary>
    private string mStrFunctionName;
    private string[] mFunctionParams;

    private FunctionDefinder()
    {
    }

    public static FunctionDefinder Instance()
    {
      if (null == s_Instance)
        s_Instance = new FunctionDefinder();
      return s_Instance;
    }

    /// <summary>
    /// Returns false and logs when the name is already taken, so the first registration for a name
    /// wins and later Define calls with it are ignored; a null name throws from ContainsKey.
    /// </summary>
    private static bool CheckFunction(string function)
    {
      if (Instance().mMapDelegateObj.ContainsKey(function))
      {
        Debug.LogError(function + "already exists in dictionary");
        return false;
      }
      return true;
    }

    //不带参数的回调函数
    public static void Define(string function, Function target)
    {
      if (!CheckFunction(function)) return;
      Instance().mMapDelegateObj.Add(function, new ObjDelegate(DELEGATE_TYPE.DELEGATE_VOID, target));
    }

    //带一个整形参数的回调函数
    public static void Define_I(string function, FunctionI target)
    {
      if (!CheckFunction(function)) return;
      Instance().mMapDelegateObj.Add(function, new ObjDelegate(DELEGATE_TYPE.DELEGATE_I, target));
    }

    //带一个布尔参数的回调函数
    public static void Define_B(string function, FunctionB target)
    {
      if (!CheckFunction(function)) return;
      Instance().mMapDelegateObj.Add(function, new ObjDelegate(DELEGATE_TYPE.DELEGATE_B, target));
    }

    public static void Define_S(string function, FunctionS target)
    {
      if (!CheckFunction(function)) return;
      Instance().mMapDelegateObj.Add(function, new ObjDelegate(DELEGATE_TYPE.DELEGATE_S, target));
    }

    public static void Define_SB(string function, FunctionSB target)
    {
      if (!CheckFunction(function)) return;
      Instance().mMapDelegateObj.Add(function, new ObjDelegate(DELEGATE_TYPE.DELEGATE_SB, target));
    }

    /// <summary>
    /// Example: "  SetLevel(3) " trims to "SetLevel(3)", '(' is at 8 and ')' at 10, giving name
    /// "SetLevel" and params ["3"]. "Go()" yields [""], one empty argument. Text after the first
    /// ')' is ignored, and the name is not trimmed again, so "A (1)" is looked up as "A ".
    /// </summary>
    private bool ParseValues(string values)
    {
      mStrFunctionName = null;
      mFunctionParams = null;

      if (string.IsNullOrEmpty(values))
        return false;
      string value = values.Trim();
      int index = value.IndexOf('(');
      if (index == -1)
        return false;
      int rightIndex = value.IndexOf(')');
      if (rightIndex == -1)
        return false;

      mStrFunctionName = value.Substring(0, index);
      string strparms = value.Substring(index + 1, rightIndex - index - 1);
      mFunctionParams = strparms.Split(',');
      return true;
    }

    /// <summary>
    /// An index past the end or text that does not parse gives 0; int.TryParse tolerates
    /// surrounding spaces, so " 2" from "f(1, 2)" still reads as 2.
    /// </summary>
    private int GetParamInt(int nIndex)
    {
      if (mFunctionParams.Length <= nIndex)
        return 0;
      int value = 0;
      if (!int.TryParse(mFunctionParams[nIndex], out value))
        return 0;
      return value;
    }

    /// <summary>
    /// Only single quotes at both ends are stripped, not spaces: from "f('a', 'b')" index 0 gives
    /// "a" but index 1, " 'b'", gives " 'b".
    /// </summary>
    private string GetParamString(int nIndex)
    {
      if (mFunctionParams.Length <= nIndex)
        return string.Empty;
      return mFunctionParams[nIndex].Trim(new char[] { '\'' });
    }

    /// <summary>
    /// Any text that bool.TryParse rejects, or a missing index, gives false.
    /// </summary>
    private bool GetParamBool(int nIndex)
    {
      if (mFunctionParams.Length <= nIndex)
        return false;
      bool value = false;
      if (!bool.TryParse(mFunctionParams[nIndex], out value))
        return false;
      return value;
    }

    /// <summary>
    /// Follows the same fallback as GetParamInt, returning 0 for a missing or unparseable argument.
    /// </summary>
    private float GetParamFloat(int nIndex)
    {
      if (mFunctionParams.Length <= nIndex)
        return 0f;
      float value = 0f;
      if (!float.TryParse(mFunctionParams[nIndex], out value))
        return 0f;
      return value;
    }

    //执行绑定函数
    public void Run(string values)
    {
      if (!ParseValues(values))
        return;
      if (!mMapDelegateObj.ContainsKey(mStrFunctionName))
      {
        Debug.LogError(mStrFunctionName + " not exists in dictionary!");
        return;
      }
      ObjDelegate objdelegate = mMapDelegateObj[mStrFunctionName];
      switch (objdelegate.type)
      {
        // Any arguments in the text are ignored for a callback that takes none.
        case DELEGATE_TYPE.DELEGATE_VOID:
          Function fc = objdelegate.obj as Function;
          fc();
          break;
        case DELEGATE_TYPE.DELEGATE_I:
          FunctionI fi = objdelegate.obj as FunctionI;
          if (values.Length < 1)
            return;
          fi(GetParamInt(0));
          break;
        case DELEGATE_TYPE.DELEGATE_S:
          FunctionS fs = objdelegate.obj as FunctionS;
          if (values.Length < 1)
            return;
          fs(GetParamString(0));
          break;
        case DELEGATE_TYPE.DELEGATE_B:
          FunctionB fb = objdelegate.obj as FunctionB;
          if (values.Length < 1)
            return;
          fb(GetParamBool(0));
          break;
        case DELEGATE_TYPE.DELEGATE_SB:
          FunctionSB fsb = objdelegate.obj as FunctionSB;
          if (values.Length < 2)
            return;
          fsb(GetParamString(0), GetParamBool(1));
          break;
      }
    }
  }
}
