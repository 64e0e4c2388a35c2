/*
 * Loads the audio files listed in fileNames from a folder on the user's desktop into clipList,
 * using one coroutine per file. Start builds the folder path and creates the folder if it is
 * absent. It then hands each full path and its array index to LoadAudioFile, which skips missing
 * files and starts DownLoadUrl. Each download writes its clip into the slot that matches its
 * name's position, so clips sit in fileNames order whatever order they finish in.
 */
using UnityEngine;
using Common.Utilities;
using System.IO;
using System.Collections;
using System;
using Logger = Common.Utilities.Logger;

public class AudioLoader : MonoBehaviour 
{
	[SerializeField] string folderName;
	[SerializeField] string[] fileNames;
	[SerializeField] AudioSource source;

	string fullPath;
	/// <summary>
	/// Prefixed to the absolute path so that WWW reads it as a local file URL.
	/// </summary>
	string prePath = "file://";
	AudioClip[] clipList;
	void Start () 
	{
		clipList = new AudioClip[fileNames.Length];
		fullPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Desktop), folderName);
		if (!Directory.Exists (fullPath)) 
		{
			Directory.CreateDirectory (fullPath);
			Logger.LogFormat ("<color=olive><size=15><b>Directory created:{0}</b></size></color>", fullPath);
		} 
		else if(fileNames==null) 
		{
			Logger.LogWarningFormat ("{0} is null.", "fileNames");
		}
		for (int i = 0; i < fileNames.Length; i++)
		{
			LoadAudioFile (Path.Combine (fullPath, fileNames [i]), i);
		}
	}

	void LoadAudioFile(string path,int index)
	{
		if (!File.Exists (path)) 
		{
			Logger.LogFormat ("<color=grey><size=15><b>File not exist {0}</b></size></color>", path);
			return;
		}

		path = prePath + path;
		StartCoroutine (DownLoadUrl (path, index));
	}

	IEnumerator DownLoadUrl(string url,int index)
	{
		using (WWW www = new WWW (url)) 
		{
			// Suspends until the request finishes, and only then is error meaningful.
			yield return www;
			string tempError = www.error;
			if (!string.IsNullOrEmpty (tempError)) 
			{
				Logger.LogFormat ("<color=olive><size=15><b>{0}</b></size></color>", tempError);
				yield break;
			}
			if (index >= 0 && index < clipList.Length) 
			{
				clipList [index] = www.audioClip;
			} 
			else 
			{
				Logger.LogFormat ("<color=olive><size=15><b>Index not correct {0}</b></size></color>",index);
				yield break;
			}
			Logger.LogFormat ("<color=olive><size=15><b>{0} is loaded.</b></size></color>",url);
			yield return null;
		}
	}
}
