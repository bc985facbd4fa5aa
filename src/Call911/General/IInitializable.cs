/*
 * Declares a single Initialize step for objects that need setup.
 */
namespace Call911.General
{
	public interface IInitializable
	{
		void Initialize();
	}
}
