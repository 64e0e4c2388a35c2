/*
 * Maps every prefab name to itself as its path, with version 0.
 */
using MVC.Logger;
using UnityEngine;

namespace MVC.Unity
{
	public class PrefabPathProvider : IPrefabPathProvider
	{
		public string GetPath(string pathName)
		{
			return pathName;
		}
		
		public int GetVersion(string pathName)
		{
			return 0;
		}
	}
}
