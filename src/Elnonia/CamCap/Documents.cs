using System.IO;
using UnityEngine;

namespace Elnonia.CamCap
{
	/// <summary>
	/// Textures saved as PNG into the app's documents folder, Application.persistentDataPath, or
	/// handed to the phone's photo album.
	/// </summary>
	public static class Documents
	{
		public static void SaveTextureToDocuments(string name, Texture2D tex)
		{
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), tex.EncodeToPNG());
		}

		public static bool LoadTextureFromDocuments(string name, out Texture2D tex)
		{
			string path = Path.Combine(Application.persistentDataPath, name);
			tex = null ;
			if ( ! File.Exists(path) )
			{
				return false ;
			}
			tex = new Texture2D(2, 2);
			return tex.LoadImage(File.ReadAllBytes(path));
		}

		public static void SaveTextureToPhotoAlbum(string name, Texture2D tex)
		{
			NativeCamera.SaveToPhotoAlbum(name, tex.EncodeToPNG());
		}
	}
}
