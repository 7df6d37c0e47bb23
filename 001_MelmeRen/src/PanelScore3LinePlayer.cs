/*
 * Renders one player's row in the score popup as a sliding window of at most five frames, plus a
 * separate final-frame slot. Init rebuilds the slot objects from hidden templates under the grid
 * and must run before Play, which relies on the player, the slot list and the final slot that Init
 * sets. Play hides every slot, fills the ones in the window with cumulative scores and turn
 * highlighting, and animates the total when it changed since the previous Play. Update swaps in
 * the profile picture once it becomes available.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelScore3LinePlayer : MonoBehaviour {
	private const int viewFrameCountMax = 5;
	private const float scoreAnimTime = 1f;
	
	public UITexture texProfile;
	public UIGrid    uiGrid;
	public GameObject originalScoreFrame1;
	public GameObject originalScoreFrameLast;
	
	public Animation  totalScoreAnimation;
	public string     defAnimationName;
	public string     upAnimationName;
	
	public Animation  totalScoreCoverAnimation;
	public string     defTotalScoreCoverAnimationName;
	public string     upTotalScoreCoverAnimationName;
	
	public UILabel    labelTotalScore;
	public UILabel    labelName;
	
	private BowlingPlayer            m_bowlingPlayer;
	private List<PanelScoreFrame>    m_vPanelScoreFrames = new List<PanelScoreFrame>();
	/// <summary>
	/// Set once the real profile texture is shown; Play clears it and restores the default picture,
	/// so Update loads the real one again.
	/// </summary>
	private bool                     m_isLoadProfile;
	/// <summary>
	/// Total from the previous Play, reset to 0 by Init, used to choose between the up and default
	/// total animations.
	/// </summary>
	private int m_lastTotalScore;
	
	private int m_viewFrameCount = 0;
	
	private PanelScoreFrame m_lastScoreFrame;
	
	void Update () 
	{
		UpdateProfile();
	}
	
	private void UpdateProfile () 
	{
		if (!m_isLoadProfile && m_bowlingPlayer.ProfileTexture != null) {
			texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
			m_isLoadProfile = true;
		}
	}
	
	public void Init (BowlingPlayer bowlingPlayer)
	{
		m_bowlingPlayer = bowlingPlayer;
		
		labelName.text = UIUtility.SetLabelTextPossible(labelName, bowlingPlayer.Name, bowlingPlayer.UID);
		
		foreach (PanelScoreFrame panelScoreFrame in m_vPanelScoreFrames) {
			// Slots from a previous Init are destroyed immediately, so the grid does not keep
			// stale children while the new set is created.
			Object.DestroyImmediate(panelScoreFrame.gameObject);
		}
		m_vPanelScoreFrames.Clear();
		
		if (m_lastScoreFrame != null) {
			Object.DestroyImmediate(m_lastScoreFrame.gameObject);
		}
		m_lastScoreFrame = null;
		
		originalScoreFrame1.SetActive(false);
		originalScoreFrameLast.SetActive(false);
		
		// A seven-frame board gets 5 regular slots, a three-frame board only 3.
		m_viewFrameCount = Mathf.Min(bowlingPlayer.ScoreBoard.MaxFrame, viewFrameCountMax);
		
		for (int i = 0; i < m_viewFrameCount; i++) {	
			m_vPanelScoreFrames.Add(MakeScoreFrame(originalScoreFrame1, string.Format("{0:000}", i)));
		}
		
		// The final slot is built whether or not the window ever reaches the last frame.
		m_lastScoreFrame = MakeScoreFrame(originalScoreFrameLast, string.Format("{0:000}", 999));
		
		m_lastTotalScore = 0;
	}
	
	public void Play (int currentFrame)
	{
		m_isLoadProfile = false;
		texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		
		foreach (PanelScoreFrame panelScoreFrame in m_vPanelScoreFrames) {
			panelScoreFrame.SetActive(false);
		}
		m_lastScoreFrame.SetActive(false);
		
		// isTurn is true only for the player who played the last round; that player's
		// CurrentFrame, compared below with 1-based frame numbers, marks the slot that gets the
		// current-frame highlight.
		bool isTurn = BowlingGameSystem.Instance.LastRoundPlayer == m_bowlingPlayer;
		int firstFrame = BowlingGameSystem.Instance.LastRoundPlayer.CurrentFrame;
		
		BowlingScoreBoard scoreBoard = m_bowlingPlayer.ScoreBoard;		
		BowlingScoreBoard.FrameInfo[] vFrameInfos = scoreBoard.FrameInfos;
		
		// The window ends at the current frame but never starts before frame 1: with five slots,
		// currentFrame 3 shows frames 1 to 5, while currentFrame 8 gives lastFrame 8,
		// firstFrameFront 3 and shows frames 4 to 8.
		int lastFrame = Mathf.Max(currentFrame, m_viewFrameCount);
		int firstFrameFront = lastFrame - m_viewFrameCount;

		// Scores of frames left of the window are summed first so the totals in the visible slots
		// stay cumulative; the loop stops at the end of FrameInfos.
		int pastFrameScore = 0;
		for (int i = 0; i < firstFrameFront; i++) {
			if (i < vFrameInfos.Length) {
				pastFrameScore += vFrameInfos[i].Score;	
			} else {
				break;
			}
		}
		
		for (int i = firstFrameFront; i < lastFrame; i++) {			
			PanelScoreFrame panelScoreFrame;
			
			// The board's last frame uses the final slot: with MaxFrame 10 and frames 6 to 10
			// shown, index 9 goes there and the fifth regular slot stays hidden.
			if (i == scoreBoard.MaxFrame - 1) {
				panelScoreFrame = m_lastScoreFrame;
			} else {
				panelScoreFrame = m_vPanelScoreFrames[i - firstFrameFront];
			}
			
			panelScoreFrame.Init(i + 1);
			
			if (i < vFrameInfos.Length) {
				pastFrameScore += vFrameInfos[i].Score;
				panelScoreFrame.Play(isTurn, i + 1 == firstFrame, pastFrameScore, vFrameInfos[i]);
			} else {
				// Frames not yet reached show only their number and highlight, with no rolls or
				// score.
				panelScoreFrame.Play(isTurn, i + 1 == firstFrame, 0, null);
			}
			panelScoreFrame.SetActive(true);
		}
		
		int currentTotalScore = scoreBoard.TotalScore;
		UpdateTotalScore(m_lastTotalScore, currentTotalScore);
		m_lastTotalScore = currentTotalScore;
		
		uiGrid.Reposition();		
	}
	
	private PanelScoreFrame MakeScoreFrame (GameObject original, string name)
	{
		// Clones a template under the grid, keeping its local transform, names it and returns its
		// PanelScoreFrame; the templates are hidden in Init before cloning, so clones stay
		// inactive until Play shows them.
		GameObject instGo = (GameObject)Object.Instantiate(original);
		Utility.SetParentSaveChildLocalTranform(uiGrid.transform, instGo.transform);
		instGo.name = name;
		
		return instGo.GetComponent<PanelScoreFrame>();
	}
	
	private void UpdateTotalScore (int start, int end) 
	{
		// Any change in the total plays the up animations; equal totals, including 0 to 0, play
		// the defaults.
		totalScoreAnimation.Play((start != end) ? upAnimationName : defAnimationName);
		totalScoreCoverAnimation.Play((start != end) ? upTotalScoreCoverAnimationName : defTotalScoreCoverAnimationName);
		labelTotalScore.text = end.ToString();
	}
}
