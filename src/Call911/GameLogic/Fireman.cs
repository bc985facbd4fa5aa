/*
 * Builds a firefighter with no marksmanship and driving and skill between 0.5 and 1.0. Rank is 0
 * to 3, with 1000 experience per rank, hat 3 and fire behaviour.
 */
using System;
using Call911.Assets;
namespace Call911.GameLogic
{
	[Serializable]
	public class Fireman : TeamMember
	{
		public Fireman()
		{
			type =  "fire";
			fighter = new Fighter (this);
			fighter.marksmanship = 0;

			drivingSkill = (0.5f +UnityEngine.Random.value * 0.5f);
			skill = (0.5f +UnityEngine.Random.value * 0.5f);
			appearance.rank = UnityEngine.Random.Range(0,4);
			experience = (appearance.rank *1000);
			appearance.randomTeammemberFace();
			appearance.hatNo = 3;
			getBehavior ().setParametersFire ();
			getBehavior().member = this;
		}
	}
}
