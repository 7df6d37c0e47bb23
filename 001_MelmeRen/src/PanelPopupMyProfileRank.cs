/*
 * Moves a marker horizontally between two world-space positions by the user's multi-ranking
 * progress, keeping its y and z. Unranked users, or a missing tier, stay at the start. For
 * example, progress 0.4 between x 0 and x 10 gives x 4.
 */
using UnityEngine;

public class PanelPopupMyProfileRank : MonoBehaviour
{
    public Transform meSpotObject;
    public Transform startPosition;
    public Transform endPosition;

    public void Play()
    {
        MelmeRen.CRankingInfo myRankingInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);

        RankingTierInfo currentTierInfo = RankManager.Instance.MyCurrentTierInfo(MelmeRen.RankingType.Multi);

        float progress = 0.0f;

        if (RankManager.Instance.Unranked(MelmeRen.RankingType.Multi) == false && currentTierInfo != null)
            progress = RankManager.Instance.CalcTotalRankProgress(currentTierInfo, myRankingInfo.Score); 

        float x = (endPosition.position.x - startPosition.position.x) * progress + startPosition.position.x;

        meSpotObject.position = new Vector3(x, meSpotObject.position.y, meSpotObject.position.z);
    }
}
