using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

/// <summary>
/// Loads URLs (notice lists and images, icons) in the background and hands each result to a
/// callback. A load is known by the private key of its URL, which stops it before its callback
/// runs. A load may keep its result, so a later load of the same URL answers at once.
/// </summary>
public class WWWManager : MonoBehaviour
{
	public class WWWObject
	{
		public string	wwwPath	= string.Empty;
		public WWW		www		= null;
		public Texture	Texture	= null;

		public WWWObject(string _wwwPath)
		{
			wwwPath = _wwwPath;
		}
	}

	public delegate void WWWDelegate(WWWObject wwwObject);

	/// <summary>
	/// Loads in flight, each with its coroutine.
	/// </summary>
	private Dictionary<WWWObject, Coroutine> m_dictLoading = new Dictionary<WWWObject, Coroutine>();

	/// <summary>
	/// Kept results by private key.
	/// </summary>
	private Dictionary<string, WWWObject> m_dictCache = new Dictionary<string, WWWObject>();

	//----------------------------------------------------
	// WWWManager 싱글톤 선언.
	//----------------------------------------------------
	private static WWWManager s_instance = null;
	public static WWWManager Instance
	{
		get
		{
			if(s_instance == null)
			{
				GameObject obj = new GameObject("WWWManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<WWWManager>();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// The key a URL's load is known by: the MD5 of the URL in hex.
	/// </summary>
	public static string MakePrivateKey(string url)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url ?? string.Empty)));
	}

	/// <summary>
	/// True when the load finished without an error.
	/// </summary>
	public static bool IsSuccessWWWObject(WWWObject wwwObject)
	{
		return wwwObject != null && wwwObject.www != null && wwwObject.www.isDone && string.IsNullOrEmpty(wwwObject.www.error);
	}

	public void LoadWWWAsync(string url, WWWDelegate callback)
	{
		LoadWWWAsync(url, false, false, callback);
	}

	/// <summary>
	/// isCache keeps a successful result for later loads of the URL; isReload loads again even when
	/// a result is kept.
	/// </summary>
	public void LoadWWWAsync(string url, bool isCache, bool isReload, WWWDelegate callback)
	{
		WWWObject cached;

		if(!isReload && m_dictCache.TryGetValue(MakePrivateKey(url), out cached))
		{
			callback(cached);
			return;
		}

		WWWObject wwwObject = new WWWObject(url);
		m_dictLoading.Add(wwwObject, StartCoroutine(Load(wwwObject, isCache, callback)));
	}

	public void StopWWW(string key)
	{
		foreach(WWWObject wwwObject in new List<WWWObject>(m_dictLoading.Keys))
		{
			if(MakePrivateKey(wwwObject.wwwPath) == key)
			{
				StopCoroutine(m_dictLoading[wwwObject]);
				m_dictLoading.Remove(wwwObject);
			}
		}
	}

	public void StopAllLoadWWW()
	{
		foreach(Coroutine coroutine in m_dictLoading.Values)
		{
			StopCoroutine(coroutine);
		}

		m_dictLoading.Clear();
	}

	private IEnumerator Load(WWWObject wwwObject, bool isCache, WWWDelegate callback)
	{
		wwwObject.www = new WWW(wwwObject.wwwPath);
		yield return wwwObject.www;

		m_dictLoading.Remove(wwwObject);

		if(IsSuccessWWWObject(wwwObject))
		{
			wwwObject.Texture = wwwObject.www.texture;

			if(isCache)
			{
				m_dictCache[MakePrivateKey(wwwObject.wwwPath)] = wwwObject;
			}
		}

		callback(wwwObject);
	}
}
