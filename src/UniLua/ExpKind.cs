using System;

namespace UniLua
{
	using lua_Number = System.Double;

	public enum ExpKind
	{
		/// <summary>
		/// Implicit values run from VVOID 0 to VVARARG 13; inserting a kind renumbers every later
		/// one.
		/// </summary>
		VVOID,		/* no value */
		VNIL,
		VTRUE,
		VFALSE,
		VK,		/* info = index of constant in `k' */
		VKNUM,		/* nval = numerical value */
		VNONRELOC,	/* info = result register */
		VLOCAL,		/* info = local register */
		VUPVAL,       /* info = index of upvalue in `upvalues' */
		VINDEXED,     /* t = table register/upvalue; idx = R/K index of key */
		VJMP,		/* info = instruction pc */
		VRELOCABLE,	/* info = instruction pc */
		VCALL,		/* info = instruction pc */
		VVARARG		/* info = instruction pc */
	}

}
