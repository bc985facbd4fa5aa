/*
 * Info component for a PoliceBase that reports the name "PoliceBase".
 */
using UnityEngine;

using Call911.General;

namespace Call911.Police
{
	public class PoliceInfo : BaseComponent<PoliceBase>, IInfo
	{
		public string Name { get { return "PoliceBase"; } }
	}
}
