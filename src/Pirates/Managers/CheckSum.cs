/*
 * A serializable record of the base-info checksum cached with the initialization data.
 */
using Managers;
using System;
using UnityEngine;

namespace Pirates.Managers
{
	[Serializable]
	public class CheckSum
	{
		public string baseInfo;
	}
}
