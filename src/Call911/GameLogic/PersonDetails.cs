using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Call911.GameLogic
{
	/// <summary>
	/// Name and looks of a person; the numbers pick the face sprites
	/// Faces/&lt;faceRoot&gt;{Head_,Face_,Hair_,Beard_,Glasses_}&lt;n&gt; (0 = none).
	/// </summary>
	[Serializable]
	public class PersonDetails
	{
		private static readonly string[] menNames = { "John", "Mark", "Paul", "Adam", "Tom", "Steve" };
		private static readonly string[] womenNames = { "Anna", "Kate", "Mary", "Eve", "Julia", "Sara" };
		private static readonly string[] surnames = { "Smith", "Brown", "Miller", "Wilson", "Clark", "Walker" };

		public string name = string.Empty;
		/// <summary>
		/// "M" or "W".
		/// </summary>
		public string sex = "M";
		/// <summary>
		/// 0..6
		/// </summary>
		public int rank;
		/// <summary>
		/// 1 police, 2 medic, 3 fire, 0 none.
		/// </summary>
		public int hatNo;
		/// <summary>
		/// Sprite path of a photo used instead of the face; "" = none.
		/// </summary>
		public string photo = string.Empty;
		public string faceRoot = string.Empty;
		public Color colord = Color.white;
		public int headNo, faceNo, hairNo, beardNo, glassesNo;

		/// <summary>
		/// Random looks and a random name.
		/// </summary>
		public void randomTeammemberFace ()
		{
			randomizeRest ();
			name = (sex == "W" ? womenNames : menNames) [Random.Range (0, 6)] + " " + surnames [Random.Range (0, 6)];
		}

		/// <summary>
		/// Random looks; the name is kept.
		/// </summary>
		public void randomizeRest ()
		{
			sex = Random.value < 0.5f ? "W" : "M";
			faceRoot = sex;
			float skin = Random.Range (0.5f, 1f);
			colord = new Color (skin, skin * 0.85f, skin * 0.7f);
			headNo = Random.Range (1, 4);
			faceNo = Random.Range (1, 4);
			hairNo = Random.Range (0, 4);
			beardNo = sex == "W" ? 0 : Random.Range (0, 4);
			glassesNo = Random.Range (0, 4);
		}
	}
}
