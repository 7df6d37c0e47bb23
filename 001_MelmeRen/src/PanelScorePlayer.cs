/*
 * Shows a player's whole score card, one slot per frame of the board. Play binds the player,
 * resets the profile picture and rebuilds every slot from hidden templates through Init and
 * AddScoreFrame. It then fills each slot with the running total, without turn highlighting. Init
 * also moves the grid to a preset position for 5, 7 or other frame counts, and Update replaces the
 * default picture once the player's texture loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelScorePlayer : MonoBehaviourObject {
	public UITexture texProfile;
	public UILabel   labelName;
	public UIGrid    uiGrid;
	public GameObject	originalScoreFrame1;
	public GameObject	originalScoreFrameLast;
	public Vector3		gridPosition5Frame;
	public Vector3		gridPosition7Frame;
	public Vector3		gridPosition10Frame;

	private bool m_isLoadProfile;
	
	private BowlingPlayer            m_bowlingPlayer = null;
	private List<PanelScoreFrame>    m_vPanelScoreFrames;
	
	void Update()
	{
		UpdateProfile();
	}
	
	private void UpdateProfile () 
	{
		// Update can run before Play has bound a player.
		if (m_bowlingPlayer == null) {
			return;
		}
		
		if (!m_isLoadProfile && m_bowlingPlayer.ProfileTexture != null) {
			texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
			m_isLoadProfile = true;
		}
	}
	
	private void	Init (int maxFrame)
	{
		originalScoreFrame1.SetActive(false);
		originalScoreFrameLast.SetActive(false);
		
		if (m_vPanelScoreFrames == null) {
			m_vPanelScoreFrames = new List<PanelScoreFrame>();
		} else {
			foreach (PanelScoreFrame panelScoreFrame in m_vPanelScoreFrames) {
				Object.DestroyImmediate(panelScoreFrame.gameObject);
			}
			m_vPanelScoreFrames.Clear();
		}
		
		// Frames 1 to maxFrame-1 use the regular template and the last frame uses the final one;
		// maxFrame 10 creates slots named 001 to 010.
		for (int i = 0; i < maxFrame - 1; i++) {
			AddScoreFrame(i + 1, originalScoreFrame1);
		}
		
		AddScoreFrame(maxFrame, originalScoreFrameLast);
		
		uiGrid.repositionNow = true;
		for (int i = 0; i < maxFrame; i++) {
			m_vPanelScoreFrames[i].Init(i + 1);
		}
		
		if (maxFrame == 5) {
			uiGrid.transform.localPosition = gridPosition5Frame;
		} else if (maxFrame == 7) {
			uiGrid.transform.localPosition = gridPosition7Frame;
		} else {
			uiGrid.transform.localPosition = gridPosition10Frame;
		}
	}
	
	private void AddScoreFrame (int frame, GameObject originalObject)
	{
		GameObject instGo = (GameObject)Object.Instantiate(originalObject);
		m_vPanelScoreFrames.Add(instGo.GetComponent<PanelScoreFrame>());
		
		// The local transform is saved before reparenting and restored afterwards, so the clone
		// keeps the template's local position, rotation and scale instead of values recomputed to
		// hold its world placement.
		Vector3 localPosition = instGo.transform.localPosition;
		Quaternion localRotation = instGo.transform.localRotation;
		Vector3 localScale = instGo.transform.localScale;
		// Clones are activated here because the templates were hidden in Init.
		instGo.SetActive(true);
		instGo.transform.parent = uiGrid.transform;
		instGo.transform.localPosition = localPosition;
		instGo.transform.localRotation = localRotation;
		instGo.transform.localScale = localScale;
		instGo.name = string.Format("{0:000}", frame);
	}
	
	public void Play (BowlingPlayer bowlingPlayer)
	{
		m_isLoadProfile = false;
		
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		
		m_bowlingPlayer = bowlingPlayer;
		Init(bowlingPlayer.ScoreBoard.MaxFrame);
		
		labelName.text = UIUtility.SetLabelTextPossible(labelName, bowlingPlayer.Name, bowlingPlayer.UID);
		
		BowlingScoreBoard scoreBoard = bowlingPlayer.ScoreBoard;
		BowlingScoreBoard.FrameInfo[] vFrameInfos = scoreBoard.FrameInfos;
		int count = vFrameInfos.Length;
		
		int currentScore = 0;
		for (int i = 0; i < scoreBoard.MaxFrame; i++) {
			if (i < count) {
				// Totals accumulate across frames: frame scores 9, 8 and 10 show 9, 17 and 27.
				currentScore += vFrameInfos[i].Score;			
				m_vPanelScoreFrames[i].Play(false, false, currentScore, vFrameInfos[i]);
			} else {
				m_vPanelScoreFrames[i].Play(false, false, 0, null);	
			}
		}
		
		SetActive(true);
	}
}
