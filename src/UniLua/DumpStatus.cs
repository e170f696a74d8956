/*
 * Result of a Lua dump: OK is 0, ERROR is 1.
 */
namespace UniLua
{
	public enum DumpStatus
	{
		OK = 0,
		ERROR = 1
	}
}
