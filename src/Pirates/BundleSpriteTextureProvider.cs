/*
 * Loads a texture manifest and builds lookups from sprite name to texture file (url and version)
 * for the current platform and texture format. The manifest comes from a Resources asset named
 * manifest, or else from a remote download with retries. Loading runs as a coroutine on the task
 * scheduler, with parsing on a background thread and cache work back on the main thread. Until
 * IsReady is set, lookups return null or 0 and IsBundle reports true. When the manifest version
 * rises since the last run, Unity's asset bundle cache is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Tasks;
using UnityEngine;


namespace Pirates
{
	/// <summary>
	/// One manifest file entry; several sprites may share the same instance through _spriteMap.
	/// </summary>
	public class TextureFile
	{
		public int version;
		internal string name;
		internal string url;
	}

	public class BundleSpriteTextureProvider : IAsyncSpriteTextureProvider
	{
		
		private ITaskScheduler _scheduler;
		/// <summary>
		/// Sprite name to file entry, holding only sprites whose file was found in _fileMap.
		/// </summary>
		private Dictionary<string, TextureFile> _spriteMap = new Dictionary<string, TextureFile>();
		/// <summary>
		/// File name to entry for the matching platform and format only; Add throws if a file name
		/// repeats.
		/// </summary>
		private Dictionary<string, TextureFile> _fileMap = new Dictionary<string, TextureFile>();
		
		public BundleSpriteTextureProvider(ITaskScheduler scheduler)
		{
			_scheduler = scheduler;
			LoadManifest();
		}

		public bool IsReady { get; private set; }

		public string GetTexturePath(string spriteName)
		{
			if (IsReady)
			{
				TextureFile file;
				if (_spriteMap.TryGetValue(spriteName, out file))
				{
					return file.url;
				}
			}
			return null;
		}

		public int GetVersion(string spriteName)
		{
			if (IsReady)
			{
				TextureFile file;
				if (_spriteMap.TryGetValue(spriteName, out file))
				{
					return file.version;
				}
			}
			return 0;
		}

		public bool IsBundle(string spriteName)
		{
			// Before loading finishes every name counts as bundled; afterwards only names listed
			// in the manifest do.
			return !IsReady || _spriteMap.ContainsKey(spriteName);
		}

		private void LoadManifest()
		{
			// Starts on the main thread, where the Resources and WWW calls must run; LoadAsync
			// switches threads itself later.
			_scheduler.Execute(LoadAsync(), TaskThreadExecute.Main);
		}

		private IEnumerator LoadAsync()
		{

			string sourceText = null;
			string error = null;
			var resource = Resources.LoadAsync<TextAsset>("manifest");
			while (!resource.isDone)
			{
				yield return null;
			}

			if (resource.asset == null)
			{
				// Tries the download up to 10 times, waiting 5 seconds and starting a fresh
				// request after each failed one.
				var www = new WWW("https://cdn.example/manifest.xml");
				var count = 10;
				while (count-- > 0)
				{
					while (!www.isDone)
					{
						yield return null;
					}

					if (string.IsNullOrEmpty(www.error))
					{
						sourceText = www.text;
						break;
					}
					yield return new TaskWait(5f);
					www = new WWW("https://cdn.example/manifest.xml");
				}
				error = www.error;
			}
			else
			{
				sourceText = (resource.asset as TextAsset).text;
			}
			// Parsing needs no recorded error and non-empty text; otherwise the error is logged
			// and IsReady stays false.
			if (string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(sourceText))
			{
				var text = sourceText;
				// Both targets are read before the switch to a background thread because they
				// query Unity's Application and device state.
				var buildTarget = BundleRuntimeUtils.BuildTarget;
				var textureTarget = BundleRuntimeUtils.TextureTarget;
				yield return new TaskBackgroundThread();
				var needClearCache = false;
				// Removes a leading byte-order mark together with the XML declaration, so the text
				// handed to XDocument.Parse starts at the root element.
				var xmlSource = text.Replace("\ufeff<?xml version=\"1.0\" encoding=\"utf-8\"?>", string.Empty);
				var xml = XDocument.Parse(xmlSource).Element("manifest");
				var verionAttribute = xml.Attribute("version");
				var manifestVersion = 0;
				if (verionAttribute != null && verionAttribute.Value != string.Empty)
				{
					// A missing, empty or unparsable version leaves 0.
					int.TryParse(verionAttribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out manifestVersion);
				}

				var buildTargetValue = buildTarget.ToString();
				var textureTargetValue = textureTarget.ToString();


				var textures = xml.Element("textures");

				// Only the first platform element named like the build target's enum value is
				// used, and within it the first format named like the texture target; the breaks
				// stop at those.
				foreach (var platform in textures.Elements("platform"))
				{
					if (platform.Attribute("name").Value == buildTargetValue)
					{
						foreach (var format in platform.Elements("format"))
						{
							if (format.Attribute("name").Value == textureTargetValue)
							{
								foreach (var file in format.Elements("file"))
								{
									var version = 0;
									// An unparsable file version becomes 0.
									int.TryParse(file.Attribute("version").Value, out version);
									var nameAttribute = file.Attribute("name").Value;
									_fileMap.Add(
										nameAttribute,
										new TextureFile
										{
											version = version,
											url = file.Value,
											name = nameAttribute
										});
								}
								break;
							}
						}
						break;
					}
				}
				var sprites = xml.Element("sprites");
				foreach (var sprite in sprites.Elements("sprite"))
				{
					var nameAttribute = sprite.Attribute("name").Value;
					var fileAttribute = sprite.Attribute("file").Value;
					TextureFile file;
					// Sprites naming a file not listed for this platform and format are skipped,
					// and a repeated sprite name keeps its last entry.
					if (_fileMap.TryGetValue(fileAttribute, out file))
					{
						_spriteMap[nameAttribute] = file;
					}
				}

				// Returns to the main thread because Caching and PlayerPrefs are Unity APIs.
				yield return new TaskMainThread();
				

				while (!Caching.ready)
				{
					yield return null;
				}
				var cacheName = GetType().Name + ".version";
				// The new version is stored before the comparison. For example, last 3 and
				// manifest 4 clears the cache, while 4 again or a lower 2 does not, though 2 then
				// becomes the stored value.
				var lastVersion = PlayerPrefs.GetInt(cacheName, 0);
				PlayerPrefs.SetInt(cacheName, manifestVersion);
				needClearCache = manifestVersion > lastVersion;
				if (needClearCache)
				{
					Caching.CleanCache();
				}
				// Set only after both maps are filled, so lookups never read them half-built.
				IsReady = true;
			}
			else
			{
				MVC.Log.Error(error);
			}
		}
	}

}
