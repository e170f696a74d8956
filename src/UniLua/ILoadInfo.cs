/*
 * Supplies bytes to the Lua loader through ReadByte and PeekByte, both returning int.
 */
using System;

namespace UniLua
{
	using lua_Number = System.Double;

	public interface ILoadInfo
	{
		int ReadByte();
		int PeekByte();
	}
}
