/*
 * Declares the delegate shape for C# functions taking ILuaState, and the two closure kinds.
 */
using System;

namespace UniLua
{
	using TValue = Value;
	using StkId = Value;
	using lua_Number = System.Double;

	public delegate int CSharpFunctionDelegate(ILuaState state);

	public enum ClosureType { LUA, CSHARP }
}
