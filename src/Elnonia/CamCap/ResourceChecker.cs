using System.Collections.Generic;
using UnityEngine;

namespace Elnonia.CamCap
{
	public class TextureDetails
	{
		public Texture texture ;
		public int memSizeKB ;
	}

	/// <summary>
	/// Lists every texture alive and its size in KB, at 4 bytes a pixel.
	/// </summary>
	public static class ResourceChecker
	{
		public static List<TextureDetails> ActiveTextures = new List<TextureDetails>();

		public static void CheckResources()
		{
			ActiveTextures.Clear();
			foreach ( Texture texture in Resources.FindObjectsOfTypeAll(typeof(Texture)) )
			{
				ActiveTextures.Add(new TextureDetails { texture = texture, memSizeKB = texture.width * texture.height * 4 / 1024 });
			}
		}
	}
}
