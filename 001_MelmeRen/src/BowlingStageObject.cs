using UnityEngine;

/// <summary>
/// The root of a stage asset (the hall around the lane): its lights for my turn and the rival's
/// turn, shown only while a game is on.
/// </summary>
public class BowlingStageObject : MonoBehaviour
{
	public string		assetId;
	public GameObject	myTurnObject;			// 내 차례 조명
	public GameObject	rivalTurnObject;		// 상대 차례 조명

	private void SetTurn(bool isMyTurn, bool isRivalTurn)
	{
		myTurnObject.SetActive(isMyTurn);
		rivalTurnObject.SetActive(isRivalTurn);
	}

	public void OnLoadComplete()
	{
		SetTurn(false, false);
	}

	public void OnPhaseChange(CommonDefine.Phase phase)
	{
		// 경기 중이 아니면 차례 조명을 끈다.
		if (phase != CommonDefine.Phase.Game && phase != CommonDefine.Phase.SingleGame)
		{
			SetTurn(false, false);
		}
	}

	public void OnStartGame()
	{
		SetTurn(false, false);
	}

	public void OnPlayerTurn(bool isMine)
	{
		SetTurn(isMine, !isMine);
	}
}
