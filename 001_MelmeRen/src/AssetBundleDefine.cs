using UnityEngine;

/// <summary>
/// Builds asset-bundle names from an asset id; the suffixes must match the names the bundles were
/// built with.
/// </summary>
public class AssetBundleDefine {
	
	// 스테이지 에셋 기본 ID
	public const string stage_asset = "stage";
	public const string stage_bar_name = "bar";
	public const string stage_smallbar_name = "smallbar";
	public const string stage_emblem_name = "emblem";
	public const string stage_audio_name = "audio";
	
	// 핀 에셋 기본 ID
	public const string pin_assetid = "Pin";
	
	// 볼 기본 ID
	public const string ball_assetid = "Ball";
	
	// 훼방볼 기본 ID
	public const string hurdle_assetid = "Hurdle";
	
	// Methods -----------------------------------------------------------------
	// 핀 에셋 정보 Assetbundle 네임 얻기
	public static string PinAssetInfoAssetBundleName(string assetId)
	{
		return assetId + "_info";
	}
	
	// 핀 에셋 Assetbundle 네임 얻기
	public static string PinAssetBundleName(string assetId, int pinNumber)
	{
		// Pin bundles are numbered per pin, e.g. id "Pin" and pin 3 give "Pin_3".
		return assetId + "_" + pinNumber;
	}
	
	// 핀 에셋 아이콘 Assetbundle 네임 얻기
	public static string PinIconAssetBundleName(string assetId)
	{
		return assetId + "_icon";
	}
	
	// 볼 에셋 Assetbundle 네임 얻기
	public static string BallAssetBundleName(string assetId)
	{
		// Ball and hurdle bundles use the bare id, so an id must not collide with a pin or icon
		// name such as "x_icon".
		return assetId;
	}
	
	// 볼 에셋 아이콘 Assetbundle 네임 얻기
	public static string BallIconAssetBundleName(string assetId)
	{
		return assetId + "_icon";
	}
	
	// 볼 에셋 아이콘이펙트 Assetbundle 네임 얻기
	public static string BallIconEffectAssetBundleName(string assetId)
	{
		return assetId + "_iconeffect";
	}
	
	// 훼방볼 에셋 Assetbundle 네임 얻기
	public static string HurdleAssetBundleName(string assetId)
	{
		return assetId;
	}
}
