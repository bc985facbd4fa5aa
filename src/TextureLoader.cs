using System.IO;
using UnityEngine;

public static class TextureLoader {

	/// <summary>
	/// Sprite over the whole PNG file, pivot in the middle.
	/// </summary>
	public static Sprite LoadSpriteFromTexture(string pngPath) {
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(pngPath));
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Console "preload": the city's three images are scaled to power-of-two sides (as the engine
	/// keeps textures) and saved over themselves, so later loads need no rescale.
	/// </summary>
	public static void resizeAndSave(string cityId) {
		foreach (string postfix in new[] { "BCG.png", "BCGbig.png", "BCGsmall.png" }) {
			string pngPath = Application.persistentDataPath + "/Maps/" + cityId + postfix;
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(pngPath));
			texture.Resize(powerOfTwo(texture.width), powerOfTwo(texture.height));
			texture.Apply();
			File.WriteAllBytes(pngPath, texture.EncodeToPNG());
		}
	}

	static int powerOfTwo(int size) {
		int p = 1;
		while (p < size)
			p *= 2;
		return p;
	}
}
