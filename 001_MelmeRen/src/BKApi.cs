using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BowlingKingWebCommon;

/// <summary>
/// Calls the web server. Each call posts its parameters as JSON in the form field MSG (through
/// BKPacketEncryptor) to a server address plus the call name, and answers (isSuccess, errorCode,
/// responseData): the version check goes to the first address, the rest to the login server it
/// names. The reply is one JSON object whose "ERR" is 0 on success; a failed transport
/// gives errorCode -1 and no data.
/// </summary>
public class BKApi : MonoBehaviour
{
	public delegate void ResponseDelegate(bool isSuccess, int errorCode, string responseData);

	// The first address is a setting: MELMEREN_WEB_URL (the host sets it), else this local one.
	private const string env_weburl		= "MELMEREN_WEB_URL";
	private const string default_weburl	= "http://127.0.0.1:8080/";

	private const string json_msg		= "MSG";
	private const string json_error		= "ERR";

	private const int error_network		= -1;

	/// <summary>
	/// The login server the version check named; null until then.
	/// </summary>
	private string m_baseUrl = null;

	//----------------------------------------------------
	// BKApi 싱글톤 선언.
	//----------------------------------------------------
	private static BKApi s_instance = null;
	public static BKApi Instance
	{
		get
		{
			if(s_instance == null)
			{
				GameObject obj = new GameObject("BKApi");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<BKApi>();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// The version check always goes to the first address.
	/// </summary>
	private static string FirstUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable(env_weburl);
			return string.IsNullOrEmpty(url) ? default_weburl : url;
		}
	}

	private string BaseUrl
	{
		get { return m_baseUrl ?? FirstUrl; }
	}

	/// <summary>
	/// Later calls go to the login server the version check named. Its receipt steps live there
	/// too, so InAppManager learns its two URLs here.
	/// </summary>
	public void SetBaseUrl(string url)
	{
		m_baseUrl = url;

		InAppManager.Instance.SetURL(MakeUrl(url, "InAppStep1"), MakeUrl(url, "InAppFinal"));
	}

	public void VersionCheck(object clientVersion, int resourceVersion, string uid, ResponseDelegate callback)
	{
		Post(FirstUrl, "VersionCheck", callback, "ClientVersion", clientVersion, "ResourceVersion", resourceVersion, "UID", uid);
	}

	public void CheckUserType(string uid, ResponseDelegate callback)
	{
		Post(BaseUrl, "CheckUserType", callback, "UID", uid);
	}

	public void Registration(ResponseDelegate callback)
	{
		Post(BaseUrl, "Registration", callback);
	}

	public void PromotionInfos(string uid, string facebookId, ResponseDelegate callback)
	{
		Post(BaseUrl, "PromotionInfos", callback, "UID", uid, "FacebookID", facebookId);
	}

	public void Login(string uid, ResponseDelegate callback)
	{
		Post(BaseUrl, "Login", callback, "UID", uid);
	}

	public void LoginFacebook(string uid, string facebookId, string facebookName, ResponseDelegate callback)
	{
		Post(BaseUrl, "LoginFacebook", callback, "UID", uid, "FacebookID", facebookId, "FacebookName", facebookName);
	}

	public void SwitchAccount(string uid, string facebookId, string facebookName, ResponseDelegate callback)
	{
		Post(BaseUrl, "SwitchAccount", callback, "UID", uid, "FacebookID", facebookId, "FacebookName", facebookName);
	}

	public void BuyEquipBall(string uid, string codeName, bool isUnlock, ResponseDelegate callback)
	{
		Post(BaseUrl, "BuyEquipBall", callback, "UID", uid, "CodeName", codeName, "IsUnlock", isUnlock);
	}

	public void BuyEquipPin(string uid, string codeName, ResponseDelegate callback)
	{
		Post(BaseUrl, "BuyEquipPin", callback, "UID", uid, "CodeName", codeName);
	}

	public void EquipBall(string uid, int ballId, ResponseDelegate callback)
	{
		Post(BaseUrl, "EquipBall", callback, "UID", uid, "BallID", ballId);
	}

	public void EquipPin(string uid, int pinId, ResponseDelegate callback)
	{
		Post(BaseUrl, "EquipPin", callback, "UID", uid, "PinID", pinId);
	}

	private static string MakeUrl(string url, string api)
	{
		return url.TrimEnd('/') + "/" + api;
	}

	/// <summary>
	/// The parameters come as name, value pairs.
	/// </summary>
	private void Post(string url, string api, ResponseDelegate callback, params object[] param)
	{
		Dictionary<string, object> dictParam = new Dictionary<string, object>();

		for(int i = 0; i + 1 < param.Length; i += 2)
		{
			dictParam.Add((string)param[i], param[i + 1]);
		}

		StartCoroutine(Request(MakeUrl(url, api), MiniJSON.Json.Serialize(dictParam), callback));
	}

	private IEnumerator Request(string url, string json, ResponseDelegate callback)
	{
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField(json_msg, BKPacketEncryptor.Encrypt(json));

		WWW www = new WWW(url, wwwForm);
		yield return www;

		if(!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
		{
			Debug.LogWarning("BKApi " + url + ": " + www.error);
			callback(false, error_network, null);
			yield break;
		}

		string responseData = BKPacketEncryptor.Decrypt(www.text);
		Dictionary<string, object> root = MiniJSON.Json.Deserialize(responseData) as Dictionary<string, object>;

		int errorCode = error_network;

		if(root != null && root.ContainsKey(json_error))
		{
			errorCode = Convert.ToInt32(root[json_error]);
		}

		callback(errorCode == 0, errorCode, responseData);
	}
}
