/*
 * Displays one bowling frame: its number, one roll slot per pin-count label, strike and spare
 * marks, and the running score. Init clears the slot; Play then applies turn highlighting and,
 * when frame data is given, fills each roll and shows the score once the frame's score is
 * complete.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelScoreFrame : MonoBehaviourObject {
	public UILabel    labelFrameNumber;
	public UILabel [] labelPinFallCounts;
	public UILabel    labelScore;
	public GameObject [] strikes;
	public GameObject [] spares;
	public AudioClip scoreCompleteAudioClip;
	public GameObject defaultFrameObject;
	public GameObject currentFrameObject;
	public Color noCurrentFrameColor = Color.white;
	public Color currentFrameColor = Color.white;
	
	void Update () 
	{
		
	}
	
	public void	Init (int frameNumber)
	{
		if (labelFrameNumber != null) {
			labelFrameNumber.text = frameNumber.ToString();
		}
		
		// strikes and spares are indexed by the label count, so each must be at least as long as
		// labelPinFallCounts.
		int arrayCount = labelPinFallCounts.Length;
		for (int i = 0; i < arrayCount; i++) {
			labelPinFallCounts[i].text = string.Empty;
			strikes[i].SetActive(false);
			spares[i].SetActive(false);
		}
		
		labelScore.text = string.Empty;
	}
	
	public void Play (bool isTurn, bool isCurrentFrame, int score, BowlingScoreBoard.FrameInfo frameInfo)
	{
		int arrayCount = labelPinFallCounts.Length;
		
		if (labelFrameNumber != null) {
			labelFrameNumber.color = (isCurrentFrame) ? currentFrameColor : noCurrentFrameColor;
		}
		
		if (defaultFrameObject != null) {
			// The current-frame look appears only when the frame is current and it is this
			// player's turn; otherwise the default look shows.
			defaultFrameObject.SetActive(!isCurrentFrame || !isTurn);
		}
		
		if (currentFrameObject != null) {
			currentFrameObject.SetActive(isCurrentFrame && isTurn);
		}
		
		// With no frame data only the number and highlight change; the labels keep what Init
		// cleared.
		if (frameInfo == null) {
			return;	
		}
		
		for (int i = 0; i < arrayCount; i++) {
			List<BowlingScoreBoard.FrameInfo.RoundInfo> vRoundInfos = frameInfo.RoundInfos;
			
			if (vRoundInfos.Count <= i) {
				labelPinFallCounts[i].text = string.Empty;
				strikes[i].SetActive(false);
				spares[i].SetActive(false);
			} else if (vRoundInfos[i].isStrike) {
				strikes[i].SetActive(true);
				spares[i].SetActive(false);
				labelPinFallCounts[i].text = string.Empty;
			} else if (vRoundInfos[i].isSpare) {
				strikes[i].SetActive(false);
				spares[i].SetActive(true);
				labelPinFallCounts[i].text = string.Empty;
			} else {
				strikes[i].SetActive(false);
				spares[i].SetActive(false);
				labelPinFallCounts[i].text = vRoundInfos[i].pinFallCount.ToString();
			}
		}
		
		// The score sound plays on every Play of a completed frame, not only when the frame first
		// completes.
		if (frameInfo.IsScoreComplete) {
			labelScore.text = score.ToString();
			
			// 오디오
			AudioManager.Instance.PlayAudioClip(scoreCompleteAudioClip);
		} else {
			labelScore.text = string.Empty;
		}
	}
}
