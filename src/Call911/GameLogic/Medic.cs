/*
 * Builds a medic with no marksmanship and driving and first aid between 0.5 and 1.0. Rank is 0 to
 * 3, with 1000 experience per rank, hat 2 and medical behaviour.
 */
using System;
using Call911.Assets;

namespace Call911.GameLogic
{
	[Serializable]
	public class Medic : TeamMember
	{
		public Medic ()
		{
			type =  "medical";
			fighter = new Fighter (this);
			fighter.marksmanship = 0;
			drivingSkill = (0.5f +UnityEngine.Random.value * 0.5f);
			firstaid = (0.5f +UnityEngine.Random.value * 0.5f);
			appearance.rank = UnityEngine.Random.Range(0,4);
			experience = (appearance.rank *1000);
			appearance.randomTeammemberFace();
			appearance.hatNo = 2;
			getBehavior ().setParametersMed ();
			getBehavior().member = this;
		}

	}
}
