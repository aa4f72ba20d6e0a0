/*
 * Lists resource types: Any is zero, Disk one, Print two, and Reserved skips to eight.
 */
namespace weldeDor.sccmTeleporter
{
	public enum ResourceType
	{
		Any = 0,
		Disk = 1,
		Print = 2,
		Reserved = 8
	}
}
