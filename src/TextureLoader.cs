using System;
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
	/// Console "preload": rescales the city's Maps/<id>*.png images.
	/// </summary>
	public static void resizeAndSave(string cityId) {
		// The target sizes are not known yet.
		throw new NotImplementedException();
	}
}
