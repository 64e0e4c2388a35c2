/*
 * Looks up a URL for a prefab name in a string table picked by this runtime's build target and
 * mobile texture format; a table is created empty on its first access, so a fresh one answers
 * false.
 */
using System;
using System.Collections.Generic;
using Pirates;
using UnityEngine;

public partial class BundlePrefabPathLibrary
{
	private Dictionary<string, string>[,] _map;

	private readonly BuildTarget _buildTarget;

	private readonly MobileTextureSubtarget _mobileTexture;

	/// <summary>
	/// One table per build target and texture format; this runtime's pair is the one read.
	/// </summary>
	public BundlePrefabPathLibrary()
	{
		_buildTarget = BundleRuntimeUtils.BuildTarget;
		_mobileTexture = BundleRuntimeUtils.TextureTarget;
		// Rows run up to this runtime's build target value, which is the highest target that fits;
		// columns cover every texture subtarget.
		_map = new Dictionary<string, string>[(int)_buildTarget + 1, Enum.GetValues(typeof(MobileTextureSubtarget)).Length];
	}

	private Dictionary<string, string> this[BuildTarget buildTarget, MobileTextureSubtarget textureSubtarget]
	{
		get
		{
			Dictionary<string, string> dictionary = _map[(int)buildTarget, (int)textureSubtarget];
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, string>();
				_map[(int)buildTarget, (int)textureSubtarget] = dictionary;
			}
			return dictionary;
		}
	}

	public bool TryGetVersion(string prefabName, out int version)
	{
		version = _version;
		return true;
	}

	public bool TryGetUrl(string prefabName, out string resultUrl)
	{
		return this[_buildTarget, _mobileTexture].TryGetValue(prefabName, out resultUrl);
	}
}
