using UnityEngine;

namespace Assets.Scripts.Utils
{
	public static class ResourcesLoader
	{
		/// <summary>
		/// A DLC clip of that name, else basePath/sounds/clipName.ogg; null when there is none.
		/// </summary>
		public static AudioClip getAudioClip(string clipName, string basePath) {
			if (AssetDLCManager.instance && AssetDLCManager.instance.dlcAudioClips.ContainsKey(clipName))
				return AssetDLCManager.instance.dlcAudioClips[clipName];

			WWW w = new WWW(basePath + "sounds/" + clipName + ".ogg");
			while (!w.isDone) {
			}
			if (!string.IsNullOrEmpty(w.error))
				return null;
			return w.GetAudioClip(false);
		}
	}
}
