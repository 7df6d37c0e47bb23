/*
 * Popup header showing a stage's emblem, small bar texture and name, all looked up by a stored
 * stage ID when the panel opens.
 */
using UnityEngine;

public class PanelStageTop : UIPopupPanel
{
#region Inspector
	public UITexture texEmblem;
	public UITexture texSmallBar;
	public UILabel labelName;
#endregion

#region Private
	private int m_stageId;
#endregion

#region Protected
	protected override void OnIn( bool isFirstCall )
	{
		StageInfo stageInfo = StageInfoManager.Instance.GetStageInfo( m_stageId );

		Texture texEmblemAsset = DownloadAssetManager.Instance.GetAsset<Texture>( stageInfo.assetID, "emblem" );
		texEmblem.mainTexture = texEmblemAsset;
		
		Texture texSmallBarAsset = DownloadAssetManager.Instance.GetAsset<Texture>( stageInfo.assetID, "smallbar" );
		texSmallBar.mainTexture = texSmallBarAsset;

		labelName.text = stageInfo.name;
	}
#endregion

#region Public
	/// <summary>
	/// Call this before the panel opens; OnIn reads the ID to find the stage.
	/// </summary>
	public void SetStageId( int stageId )
	{
		m_stageId = stageId;
	}
#endregion
}
