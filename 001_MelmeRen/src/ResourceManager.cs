using System;
using System.Collections;
using System.IO;

using UnityEngine;

using BowlingKingWebCommon;

/// <summary>
/// Keeps the design data files the web server patches in a cache folder, with the resource version
/// they belong to (kept in the folder, so the two always agree). A file is cached under the file
/// name of its URL, the name the readers ask for.
/// </summary>
public class ResourceManager : MonoBehaviour
{
	private const string cache_foldername			= "ResourceCache";
	private const string version_filename			= "ResourceVersion";

	/// <summary>
	/// A failed download is tried again after this many seconds; the title waits for the patch.
	/// </summary>
	private const float retry_delaytime				= 1.0f;

	private bool	m_isPatching	= false;
	private float	m_patchProcess	= 0.0f;

	//----------------------------------------------------
	// ResourceManager 싱글톤 선언.
	//----------------------------------------------------
	private static ResourceManager s_instance = null;
	public static ResourceManager Instance
	{
		get
		{
			if(s_instance == null)
			{
				GameObject obj = new GameObject("ResourceManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<ResourceManager>();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// 0 until a patch has finished.
	/// </summary>
	public int ResourceVersion
	{
		get
		{
			string path = Path.Combine(CachePath, version_filename);
			return File.Exists(path) ? int.Parse(File.ReadAllText(path)) : 0;
		}
	}

	public bool IsPatching
	{
		get { return m_isPatching; }
	}

	/// <summary>
	/// The share of the patch files downloaded, 0 to 1.
	/// </summary>
	public float PatchProcess
	{
		get { return m_patchProcess; }
	}

	private static string CachePath
	{
		get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, cache_foldername)).FullName; }
	}

	/// <summary>
	/// The cached file of that name, or null when no patch brought it.
	/// </summary>
	public byte[] GetCacheData(string name)
	{
		string path = Path.Combine(CachePath, name);

		if(!File.Exists(path))
		{
			Debug.LogError("ResourceManager: no cached " + name);
			return null;
		}

		return File.ReadAllBytes(path);
	}

	/// <summary>
	/// Downloads every file into the cache; the version is kept only once all have arrived, so a
	/// patch cut short runs again. The server type is not needed: one cache serves one server.
	/// </summary>
	public void ProcessPatch(eServerType serverType, int version, string[] urls)
	{
		m_isPatching = true;
		m_patchProcess = 0.0f;

		StartCoroutine(Patch(version, urls));
	}

	/// <summary>
	/// The next version check patches every file again.
	/// </summary>
	public void ResetVersion()
	{
		File.Delete(Path.Combine(CachePath, version_filename));
	}

	private IEnumerator Patch(int version, string[] urls)
	{
		for(int i = 0; i < urls.Length; )
		{
			WWW www = new WWW(urls[i]);
			yield return www;

			if(!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("ResourceManager: " + urls[i] + ": " + www.error);
				yield return new WaitForSeconds(retry_delaytime);
				continue;
			}

			File.WriteAllBytes(Path.Combine(CachePath, Path.GetFileName(new Uri(urls[i]).AbsolutePath)), www.bytes);

			++i;
			m_patchProcess = (float)i / urls.Length;
		}

		File.WriteAllText(Path.Combine(CachePath, version_filename), version.ToString());
		m_isPatching = false;
	}
}
