/*
 * Declares a read-only Name for objects that can show one.
 */
namespace Call911.General
{
	public interface IInfo
	{
		string Name { get; }
	}
}
