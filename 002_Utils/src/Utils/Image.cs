using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Images are kept in memory by name and on disk in temporaryCachePath as name plus ".png".
	/// </summary>
	public class Image
	{
		private static Dictionary<string,Texture2D> m_imagesData = new Dictionary<string,Texture2D>();
		private static MonoBehaviour m_coroutinneObject;

		// Unity adds no bare MonoBehaviour, so the coroutine host is this empty script.
		private class CoroutineObject : MonoBehaviour { }

		public Image ()
		{

		}

		/// <summary>
		/// Save image globally
		/// </summary>
		/// <param name="texture">Texture.</param>
		/// <param name="fileName">File name.</param>
		public static void saveImage(Texture2D texture, string fileName)
		{
			var hashBytes = texture.EncodeToPNG();
			// Writes only to disk; the in-memory cache is filled by loadImage on a later read.
			File.WriteAllBytes(Application.temporaryCachePath + Path.DirectorySeparatorChar + fileName+".png",hashBytes);
		}
		
		/// <summary>
		/// Loads the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="fileName">File name.</param>
		public static Texture2D loadImage(string fileName)
		{
			// An in-memory hit skips the disk even if the file has since changed.
			if (m_imagesData.ContainsKey(fileName))
			{
				return m_imagesData[fileName];
			}
			
			if (File.Exists(Application.temporaryCachePath + Path.DirectorySeparatorChar + fileName+".png"))
			{
				byte[] sr = File.ReadAllBytes(Application.temporaryCachePath + Path.DirectorySeparatorChar + fileName+".png");
				// LoadImage resizes the texture, so the 1x1 size is just a placeholder.
				var tTexture = new Texture2D(1,1);
				tTexture.LoadImage(sr);
				tTexture.name = fileName;

				m_imagesData.Add(fileName, tTexture);
				return tTexture;
			}

			return null;
		}

		/// <summary>
		/// Download image from the specified url and callback to onGetTexture.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="onGetTexture">On get texture.</param>
		/// <param name="cache">If set to <c>true</c> cache.</param>
		public static void downloadImage(string url, Action<Texture2D> onGetTexture, bool cache = true)
		{
			if (m_coroutinneObject == null)
			{
				// Coroutines need a host component that survives scene loads, so one hidden object
				// is made once and reused.
				m_coroutinneObject = new GameObject().AddComponent<CoroutineObject>();
				m_coroutinneObject.hideFlags = HideFlags.HideInHierarchy;
				UnityEngine.Object.DontDestroyOnLoad(m_coroutinneObject);
			}

			m_coroutinneObject.StartCoroutine(downloadImageIEnumerator(url,onGetTexture, cache));
		}


		private static IEnumerator downloadImageIEnumerator(string url, Action<Texture2D> onGetTexture, bool cache = true) {
			// The file name is the MD5 of the url, so any url string maps to a valid name.
			Texture2D texture = loadImage(Cryptography.md5(url));
			if (texture != null)
			{
				// Cached images return without yielding, so the callback can run before
				// downloadImage returns to its caller.
				if (onGetTexture != null)
					onGetTexture(texture);
			}
			else
			{
				WWW www = new WWW(url);
				yield return www;
				// On error or a null texture the callback is never called.
				if (www.error == null || www.error.Length == 0)
				{
					texture = www.texture;
					if (texture != null)
					{

						// With cache false the image is not saved to disk or to memory.
						if (cache)
							saveImage(texture, Cryptography.md5(url));
						
						if (onGetTexture != null)
							onGetTexture(texture);
					}
				}
				else
				{
					Debug.LogError(url+" "+www.error);
				}
			}
		}

	}
}
