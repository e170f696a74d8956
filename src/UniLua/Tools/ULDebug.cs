/*
 * Holds replaceable UniLua log hooks. The static constructor first sets them to a no-op and then
 * points them at Unity's Debug.Log and Debug.LogError.
 */
using System;
using UnityEngine;

namespace UniLua.Tools
{
    public class ULDebug
    {
        public static Action<object> Log;
        public static Action<object> LogError;

        static ULDebug()
        {
            Log = NoAction;
            LogError = NoAction;
            
            Log = Debug.Log;
            LogError = Debug.LogError;
        }

		static void NoAction(object msg) {}

    }
}    
