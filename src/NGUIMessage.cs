/*
 * Routes UI events to three kinds of handler: Unity messages sent between objects, Lua script
 * strings run through LuaSystem, and C# script strings run through GUIFunction. Send handles them
 * in that order, every named Unity message first, then the Lua string, then the C# string. It
 * skips any step whose string is null or empty. RunCsharp and RunLua are the single-handler forms
 * of the last two steps.
 */
using System;
using UnityEngine;
using NGUIPlus;

public static class NGUIMessage
{
    /// <summary>
    /// 调用c#方法
    /// </summary>
    /// <param name="function"></param>
    public static void RunCsharp(string function)
    {
        if (!string.IsNullOrEmpty(function))
        {
            GUIFunction.RunScript(function);
        }
    }

    /// <summary>
    /// 调用Lua方法
    /// </summary>
    /// <param name="function"></param>
    public static void RunLua(string function)
    {
        if (!string.IsNullOrEmpty(function))
        {
            LuaSystem.Instance().RunScript(function);
        }
    }

    public static void Send(GameObject gameObject, GameObject target, string functionCsharp, string functionLua, string functionName, bool includeChildren, bool targetUseMsgmethod, bool UseMethodInFirst)
    {
        if (!string.IsNullOrEmpty(functionName))
        {
            string[] funcNames = ParseFunc(functionName);
            // gameObject must be non-null whenever functionName is set, because it is the fallback
            // target and one end of every message. UILoopScrollView passes null here only together
            // with a null functionName.
            if (target == null) target = gameObject;

            for (int i = 0; i < funcNames.Length; i++)
            {
                // When targetUseMsgmethod is false, only the first name follows UseMethodInFirst,
                // and every later name is sent to the target. Example: names "A,B",
                // targetUseMsgmethod false, UseMethodInFirst true. A is sent to gameObject with
                // target as its argument, and B is sent to target with gameObject as its argument.
                bool bUseMsgmethod = targetUseMsgmethod
                    ? true
                    : i == 0
                        ? UseMethodInFirst
                        : false;

                if (includeChildren)
                {
                    // GetComponentsInChildren returns the target's own Transform as well, so with
                    // includeChildren the target itself is messaged along with its children.
                    var targetTransform = target.GetComponentsInChildren<Transform>();
                    for (int j = 0, limit = targetTransform.Length; j < limit; ++j)
                    {
                        Transform child = targetTransform[j];
                        if (bUseMsgmethod)
                        {
                            SendMessageEx(gameObject.transform, child, funcNames[i]);
                        }
                        else
                        {
                            SendMessageEx(child, gameObject.transform, funcNames[i]);
                        }
                    }
                }
                else
                {
                    if (bUseMsgmethod)
                    {
                        SendMessageEx(gameObject.transform, target.transform, funcNames[i]);
                    }
                    else
                    {
                        SendMessageEx(target.transform, gameObject.transform, funcNames[i]);
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(functionLua))
        {
            LuaSystem.Instance().RunScript(functionLua);
        }

        if (!string.IsNullOrEmpty(functionCsharp))
        {
            GUIFunction.RunScript(functionCsharp);
        }
    }

    static void SendMessageEx(Transform objFuncCaller, Transform objParam, string functionNameReal)
    {
        // DontRequireReceiver lets a name that no script on the object implements pass without an
        // error.
        objFuncCaller.SendMessage(functionNameReal, objParam, SendMessageOptions.DontRequireReceiver);
    }

    private static string[] ParseFunc(string strSource)
    {
        // Only the whole string is trimmed. "A, B" yields "A" and " B", and the second name keeps
        // its leading space.
        strSource = strSource.Trim();
        return strSource.Split(new char[] { ',' });
    }
}
