/*
 * Empty File class; code importing this namespace writes System.IO.File in full.
 */
namespace LegacySystem.IO
{
	public class File
	{
	}
}
