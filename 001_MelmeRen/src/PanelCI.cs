using UnityEngine;
using System.Collections;

// CI 화면을 플레이하고 Title 로 보냅니다.
public class PanelCI : UIPopupPanel
{
	public enum CIType
	{
		Google,
		Galnevex,
	}

	[System.Serializable]
	public class CIObject
	{
		public CIType type;
		public Texture2D texture;
		public float time;
	}

	public UITexture texCI;
	public GameObject copyrightObj;
	public CIObject[] ciObjects;

	protected override void OnIn (bool isFirstCall)
	{
		PhaseManager.Instance.ChangePhase( CommonDefine.Phase.Title );
	}

	private IEnumerator PlayCI( CIType[] types )
	{
		if( types != null )
		{
			for( int i=0; i<types.Length; ++i )
			{
				foreach( CIObject obj in ciObjects )
				{
					if( obj.type == types[i] )
					{
						copyrightObj.SetActive( types[i] == CIType.Google );
						texCI.mainTexture = obj.texture;

						yield return new WaitForSeconds( obj.time );
						// The break ends the search for this type at its first matching entry; a
						// type with no entry is skipped.
						break;
					}
				}
			}
		}
		
		PhaseManager.Instance.ChangePhase( CommonDefine.Phase.Title );
	}
}
