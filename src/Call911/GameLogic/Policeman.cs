/*
 * Builds a police officer with marksmanship and driving between 0.5 and 1.0. Rank is 0 to 3, with
 * 1000 experience per rank, hat 1 and police behaviour.
 */
using System;
using Call911.Assets;

namespace Call911.GameLogic
{
	[Serializable]
	public class Policeman : TeamMember
	{
		public Policeman ()
		{
			type = "police";
			fighter = new Fighter (this);
			fighter.marksmanship = (0.5f + UnityEngine.Random.value * 0.5f);
			drivingSkill = (0.5f +UnityEngine.Random.value * 0.5f);
			appearance.rank = UnityEngine.Random.Range(0,4);
			experience = (appearance.rank *1000);
			appearance.randomTeammemberFace();
			appearance.hatNo = 1;
			getBehavior ().setParametersPol ();
			getBehavior ().member = this;
		}


	}
}
