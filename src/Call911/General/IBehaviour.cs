/*
 * Declares logic that starts, stops and names its current state.
 */
namespace Call911.General
{
	public interface IBehaviour
	{
		void StartLogic();
		void StopLogic();
		string getStateName();
	}
}
