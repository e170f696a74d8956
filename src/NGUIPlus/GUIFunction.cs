/*
 * Splits a script string on ';' and passes each piece in order to FunctionDefinder.Run, so one
 * string can trigger several registered callbacks.
 */
using System;
using UnityEngine;

namespace NGUIPlus
{
  public class GUIFunction
  {

    static string[] ParseFunc(string function)
    {
      // "A();B(2);" gives ["A()", "B(2)", ""]; the trailing empty piece fails parsing in Run and
      // is skipped without a log.
      function = function.Trim();
      return function.Split(';');
    }

    public static void RunScript(string script)
    {
      //按照ｇｕｕ规范，脚本中可能包含几种类型的脚本；都放在一起解析
      string[] cmds = ParseFunc(script);
      for (int i = 0; i < cmds.Length; ++i)
      {
        FunctionDefinder.Instance().Run(cmds[i]);
      }
    }
  }
}
