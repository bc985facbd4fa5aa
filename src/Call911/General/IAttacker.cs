/*
 * Declares something that can start and stop attacking an IActor.
 */
namespace Call911.General
{
	public interface IAttacker
	{
		void Attack(IActor target);
		void StopAttack();
	}
}
