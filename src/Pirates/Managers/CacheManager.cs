/*
 * Keeps client data in the storage data manager under fixed keys and seeds it from files bundled
 * as Unity resources. On start it checks the stored app version. When that version is missing or
 * fails the check, the checksum and initialization data are reloaded from the bundled resources,
 * the initialization record is passed through the initialization manager before it is stored, and
 * the current version is written last. Resource loads log any exception and return a fallback
 * instead of throwing.
 */
using Common.Utilities;
using Injection;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Utilities;
using Records.Initialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Pirates.Managers
{
	public class CacheManager : Manager
	{
		/// <summary>
		/// Storage keys shared with callers; UpdateVersion writes the literal that equals Version,
		/// which IsValidCache reads back.
		/// </summary>
		public const string CheckSumKey = "CheckSum";
		public const string LocalizationKey = "LocalizationCheckSum";
		public const string LocationKey = "LocationCheckSum";
		public const string BaseInfoKey = "BaseInfoCheckSum";
		public const string AuthKey = "Auth";
		public const string Version = "AppVersionString";

		[Inject]
		private InitializationManager _initializationManager;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private StorageDataManager _storageDataManager;

		public CacheManager()
		{

		}

		/// <summary>
		/// Absolute paths under Application.dataPath, used for writing; the matching Resource
		/// properties name the same files relative to a Resources folder with no extension, as
		/// Resources.Load expects.
		/// </summary>
		public string InitializationFilePath
		{
			get
			{
				return Application.dataPath + "/Resources/InitializationData/initializationFile.bytes";
			}
		}

		public string LanguagesFilePath
		{
			get
			{
				return Application.dataPath + "/Resources/InitializationData/languagesFile.bytes";
			}
		}

		public string ChecksumFilePath
		{
			get
			{
				return Application.dataPath + "/Resources/InitializationData/checksumFile.bytes";
			}
		}

		public string InitializationResource
		{
			get
			{
				return "InitializationData/initializationFile";
			}
		}

		public string LanguagesResource
		{
			get
			{
				return "InitializationData/languagesFile";
			}
		}

		public string ChecksumResource
		{
			get
			{
				return "InitializationData/checksumFile";
			}
		}

		#region Private methods

		protected override void Initialize()
		{
			DebugTime.Start("LoadCache");
			DebugTime.Start("LoadCache-hecksum");
			// Read once before anything is written, so both reload blocks and the final version
			// update act on the same answer.
			bool isValidCache = this.IsValidCache;
			if (!Has(CheckSumKey) || !isValidCache)
			{
				Set(CheckSumKey, this.LoadChecksum());
			}
			DebugTime.Stop("LoadCache-hecksum");
			DebugTime.Start("LoadCache-initialization");
			if (!Has(BaseInfoKey) || !isValidCache)
			{
				InitializationRecord initializationRecord = LoadInitialization();
				if (initializationRecord != null)
				{
					initializationRecord = _initializationManager.ProcessSave(initializationRecord);
					// The processed record, not the raw one, is stored, and the write is requested
					// asynchronously.
					Set(BaseInfoKey, initializationRecord, true);
				}
            	else
				{
					// A failed load removes any stored record, so old initialization data does not
					// outlive a version change.
					DeleteInitialization();
				}
			}
			DebugTime.Stop("LoadCache-initialization");
			DebugTime.Stop("LoadCache");
			if (!isValidCache)
			{
				// Written after the reloads, so the next start sees a valid cache only if this
				// start got this far.
				this.UpdateVersion();
			}
		}

		public T Get<T>(string key, [Optional] T defaultValue)
		{
			return _storageDataManager.Get<T>(key, defaultValue);
		}

		public void Set(string key, object value, bool asyncWrite = false)
		{
			if (asyncWrite)
			{
				_storageDataManager.SetAsync(key, value);
			}
			else
			{
				_storageDataManager.Set(key, value);
			}
		}

		public bool Has(string key)
		{
			return _storageDataManager.Has(key);
		}

		public bool Delete(string key)
		{
			return _storageDataManager.Delete(key);
		}

		private void UpdateVersion()
		{
			this.Set("AppVersionString", ClientVersionUtilites.VersionString, false);
		}

		/// <summary>
		/// A missing or empty stored version counts as invalid without calling the version check.
		/// </summary>
		public bool IsValidCache
		{
			get
			{
				string version = (!this.Has(CacheManager.Version)) ? null : this.Get<string>(CacheManager.Version, null);
				bool isValid = !string.IsNullOrEmpty(version) && ClientVersionUtilites.CheckVersion(version);
				return isValid;
			}
		}

		#endregion

		public bool DeleteInitialization()
		{
			return Delete(BaseInfoKey);
		}

		/// <summary>
		/// The getter passes null as the default; the setter stores the record after ProcessSave,
		/// asynchronously, as Initialize does.
		/// </summary>
		public InitializationRecord Initialization
		{
			get
			{
				return Get<InitializationRecord>(BaseInfoKey, null);
			}
			set
			{
				WriteInitializationToFile(value);
				value = _initializationManager.ProcessSave(value);
				Set(BaseInfoKey, value, true);
			}
		}

		public bool HasInitialization
		{
			get
			{
				return Has(BaseInfoKey);
			}
		}

		public CheckSum CheckSum
		{
			get
			{
				return Get<CheckSum>(CheckSumKey, null);
			}
			set
			{
				Set(CheckSumKey, value);
				WriteChecksumToFile(value);
			}
		}

		#region Initiialization Cache Access

		/// <summary>
		/// Returns null on any failure, a missing resource included, after logging the exception.
		/// </summary>
		private InitializationRecord LoadInitialization()
		{
			try
			{
				return ZBSON.Read<InitializationRecord>(Resources.Load<TextAsset>(InitializationResource).bytes);
			}
			catch (Exception exc)
			{
				Common.Utilities.Logger.LogException(exc);
			}
			return null;
		}

		private CheckSum LoadChecksum()
		{
			try
			{
				return ZBSON.Read<CheckSum>(Resources.Load<TextAsset>(ChecksumResource).bytes);
			}
			catch (Exception exc)
			{
				Common.Utilities.Logger.LogException(exc);
			}
			return null;
		}

		private void WriteInitializationToFile(InitializationRecord record)
		{
		}

		private void WriteChecksumToFile(CheckSum summary)
		{
		}

		public void WriteLocalizationToFile(List<LanguageSummary> summary)
		{
			byte[] bytes = ZBSON.Write(summary);
			File.WriteAllBytes(LanguagesFilePath, bytes);
		}

		/// <summary>
		/// Unlike the other loaders, a failure here yields an empty array instead of null.
		/// </summary>
		public LanguageSummary[] LoadLanguages()
		{
			try
			{
				return ZBSON.Read<LanguageSummary[]>(Resources.Load<TextAsset>(LanguagesResource).bytes);
			}
			catch (Exception exc)
			{
				Common.Utilities.Logger.LogException(exc);
			}
			return new LanguageSummary[0];
		}
		#endregion
	}
}
