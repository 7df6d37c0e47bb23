/*
 * Drives the roulette minigame popup: ten reward pieces on a wheel, a spin that waits for the
 * server's answer, and the reward reveal. The caller moves it through three states. PlayReady arms
 * the spin buttons with a callback, and PlaySpin starts the PlayLoop coroutine and sends the
 * server request. RouletteAck stores the server's reward and writes it onto piece 0, and
 * PlayResult shows the reward panel and ends through its callback. PlayLoop needs that ack before
 * it will stop, then eases the wheel back to angle 0 so piece 0 sits where it was built. Ball
 * reward icons and their particle effects are rebuilt on each OnIn and destroyed on OnOut.
 */
using UnityEngine;
using System.Collections;

public class PanelRoulette : UIPopupPanel {
	public delegate void VoidDelegate();
	public delegate void VoidDelegateInt(int int_arg);
	
	/// <summary>
	/// Per-state visibility and animation for one effect; both arrays are indexed by the integer
	/// value of PhaseMinigameRullet.State, so they need an entry for every state.
	/// </summary>
	[System.Serializable]
	public class EffectObject {
		public GameObject gameObject;
		public Animation animationObject;
		public string[] stateAnimations;
		public bool[] stateActive;
	}
	
	[System.Serializable]
	public class RewardBallObject {
		public UITexture texBall;
		public GameObject particleRoot;
	}

	/// <summary>
	/// Order matches the layout of rewardAudioClips: index 0 chip, 1 ticket, 2 item.
	/// </summary>
	private enum RewardClip {
		Chip,
		Ticket,
		Item,
	}
	
	const int FastSpinSpeed = 700;
	/// <summary>
	/// Used both as the auto-spin cap and as the number of wheel pieces built; 10 pieces at 36
	/// degrees each fill the full circle.
	/// </summary>
	const int MaxAutoSpinCount = 10;
	
	public EffectObject[] effectObjects;
	public RewardBallObject[] rewardBall;

	public GameObject goPanelPiece;
	public GameObject originalPiece;
	public GameObject btnSpin;
	public GameObject goBtnGloss;
	public GameObject goBtnSpinNormalBack;
	public GameObject goBtnSpinResultBack;
	public UILabel labelSpinCost;
	public GameObject btnAutoSpin;
	public UILabel labelAutoSpinCost;
	public UILabel labelAutoSpinBalloon;
	
	public PanelRouletteResultReward panelResultReward;
	public GameObject goResultReward;
	public Color colorGet = new Color(0.588235294f, 0.509803922f, 0.509803922f);

	// audio clips //
	public AudioClip spinAudioClip;
	public AudioClip loopAudioClip;
	public AudioClip stopAudioClip;
	public AudioClip[] rewardAudioClips;
	
	PhaseMinigameRullet.State m_state;
	Transform m_pieceParent;
	
	/// <summary>
	/// Cleared by PlaySpin and set by RouletteAck; PlayLoop keeps spinning fast until it is true.
	/// </summary>
	bool m_isRecvAck = false;
	float m_loopStartTime_sec;
	int m_spinSpeed;
	/// <summary>
	/// Sine of the previous frame's wheel angle, used to detect the wheel crossing 180 degrees.
	/// </summary>
	float m_prevAngle_sin;
	MelmeRen.CReward m_reward;

	/// <summary>
	/// Piece 0, the one the wheel always comes to rest on, so the server's reward is written onto
	/// it.
	/// </summary>
	GameObject m_winPiece;

	VoidDelegateInt m_playSpinDelegate;
	VoidDelegate m_resultDelegate;
	VoidDelegate m_resultEndDelegate;
	
	System.Collections.Generic.List<GameObject> m_listPiece = new System.Collections.Generic.List<GameObject>();
	/// <summary>
	/// Instantiated ball effects, kept so OnOut can destroy them; UpdateBallReward adds new ones on
	/// every OnIn.
	/// </summary>
	System.Collections.Generic.List<GameObject> m_listRewardBallEffect = new System.Collections.Generic.List<GameObject> ();

	void Awake () {
		UIEventListener.Get (btnSpin).onClick = OnClickFunction;
		UIEventListener.Get (btnAutoSpin).onClick = OnClickFunction;
	}

	protected override void OnIn (bool isFirstCall)
	{
		// On the first call the template piece is hidden and a new PieceParent is parented under
		// goPanelPiece; the wheel spins by rotating this parent.
		if (isFirstCall) {
			originalPiece.SetActive (false);
			m_pieceParent = new GameObject("PieceParent").transform;
			Utility.SetParentSaveChildLocalTranform(goPanelPiece.transform, m_pieceParent);
		}
		
		UpdateSpinInfo ();
		
		UpdateBallReward ();
		UpdateBallRewardState ();

		UpdateRoulettePiece ();
	}

	protected override void OnOut ()
	{
		foreach (var go in m_listRewardBallEffect) {
			DestroyImmediate(go);
		}

		m_listRewardBallEffect.Clear ();
	}

	public void PlayReady(VoidDelegateInt playSpinDelegate) {
		m_playSpinDelegate = playSpinDelegate;
		UpdateSpinInfo ();

		Play (PhaseMinigameRullet.State.Ready);
	}

	public void PlaySpin(VoidDelegate resultDelegate) {
		m_resultDelegate = resultDelegate;

		AudioManager.Instance.PlayAudioClip (spinAudioClip);
		AudioManager.Instance.PlayAudioClip (loopAudioClip, true, true);

		// Blocks touches during the spin; the Ready state closes it again.
		PopupUI.Instance.OpenTouchDefence ();

		m_isRecvAck = false;
		Play (PhaseMinigameRullet.State.Spin);
		BKNetwork.Instance.ReqeuestRouletteStart ();
	}

	public void PlayResult(VoidDelegate resultEndDelegate) {
		m_resultEndDelegate = resultEndDelegate;

		Play (PhaseMinigameRullet.State.Result);

		StartCoroutine (WaitResult ());
	}

	/// <summary>
	/// The server's answer. Every piece except piece 0 gets a fresh random reward, and piece 0 gets
	/// the real one, which is the piece the wheel stops on.
	/// </summary>
	public void RouletteAck(MelmeRen.RouletteResultType resultType, MelmeRen.CReward rewardInfo) {
		m_isRecvAck = true;
		m_reward = rewardInfo;

		for (int i=1; i<m_listPiece.Count; ++i) {
			m_listPiece[i].GetComponent<PanelRoulettePiece>().
				SetReward(RouletteInfoManager.Instance.GetRandomRewardInfo());
		}
		
		m_winPiece.GetComponent<PanelRoulettePiece> ().SetReward (m_reward);
	}

	void UpdateBallReward() {
		var rewards = RouletteInfoManager.Instance.GetBallRewardInfos ();
		
		// At most four ball slots are filled; rewardBall needs at least that many entries.
		for (int i=0; i<rewards.Length && i<4; ++i) {
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(rewards[i].Key);
			
			if (ballInfo != null) {
				rewardBall[i].texBall.mainTexture = DownloadAssetManager.Instance.
					GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
			
				GameObject goEffect = DownloadAssetManager.Instance.
					GetAsset<GameObject> ("Ball", AssetBundleDefine.BallIconEffectAssetBundleName (ballInfo.assetId));
				
				if(goEffect != null) {
					GameObject goBallEffect = (GameObject)Instantiate(goEffect);
					Utility.SetParentSaveChildLocalTranform(rewardBall[i].particleRoot.transform, goBallEffect.transform);
					
					m_listRewardBallEffect.Add(goBallEffect);
				}
			}
		}
	}
	
	void UpdateRoulettePiece() {
		// Nothing can be built before the first OnIn creates the parent.
		if (m_pieceParent == null)
			return;
		
		// The rotation is reset before building so each new piece's angle is relative to 0.
		m_pieceParent.eulerAngles = Vector3.zero;

		ClearPiece ();
		
		// ball check and list initializing //
		bool isMyAllBall = true;
		System.Collections.Generic.List<MelmeRen.CReward> listBall = new System.Collections.Generic.
			List<MelmeRen.CReward> (RouletteInfoManager.Instance.GetBallRewardInfos ());
		
		// Owning every ball in the ball reward list means no ball piece is needed.
		foreach (var reward in listBall) {
			if (EquipmentManager.Instance.IsMyBall(reward.Key) == false) {
				isMyAllBall = false;
				break;
			}
		}
		
		System.Collections.Generic.List<MelmeRen.CReward> listReward = new System.Collections.Generic.
			List<MelmeRen.CReward>(RouletteInfoManager.Instance.GetRewardInfos ());
		
		// piece make //
		for (int i=0; i<MaxAutoSpinCount; ++i) {
			MelmeRen.CReward reward = null;
			int index = 0;
			
			// 5th piece
			if (i == 4 && isMyAllBall == false) {
				index = Random.Range(0, listBall.Count);
				reward = listBall[index];
				listBall.RemoveAt(index);
			}  else {
				index = Random.Range(0, listReward.Count);
				reward = listReward[index];
				listReward.RemoveAt(index);
			}
			
			MakePiece(reward, i);
		}
	}

	void UpdateBallRewardState() {
		var rewards = RouletteInfoManager.Instance.GetBallRewardInfos ();
		
		for (int i=0; i<rewards.Length && i<4; ++i) {
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(rewards[i].Key);
			
			if (ballInfo != null) {
				if (EquipmentManager.Instance.IsMyBall(ballInfo.id)) {
					// Owned balls show untinted and the rest use colorGet; the state is checked
					// again after a ball reward is revealed.
					rewardBall[i].texBall.color = Color.white;
				} else {
					rewardBall[i].texBall.color = colorGet;
				}
			}
		}
	}
	
	void UpdateSpinInfo() {
		
		// normal spin cost
		int spinCost = ShardConfigInfo.Instance.RouletteCost;
		
		labelSpinCost.text = spinCost.ToString();
		
		// auto spin max count
		int autoSpinCount = Mathf.Min((int)(AccountManager.Instance.Cash / RouletteInfoManager.Instance.NeedCash), MaxAutoSpinCount);
		
		if (autoSpinCount == 0) {
			// When no spin is affordable, the label falls back to showing the full 10-spin offer.
			autoSpinCount = MaxAutoSpinCount;	
		}

		// total need cash
		labelAutoSpinCost.text = (autoSpinCount * spinCost).ToString();

		// label balloon
		labelAutoSpinBalloon.text = Localization.instance.Get ("PanelRoulette_LabelAutoSpin", autoSpinCount);
	}

	void Play(PhaseMinigameRullet.State state) {
		m_state = state;
		
		// animation //
		switch (m_state) {
		case PhaseMinigameRullet.State.Ready:
			// Releases the touch block that PlaySpin opened.
			PopupUI.Instance.CloseTouchDefence ();

			goBtnGloss.SetActive(true);

			goBtnSpinNormalBack.SetActive(true);
			goBtnSpinResultBack.SetActive(false);

			goResultReward.SetActive(false);
			break;
		case PhaseMinigameRullet.State.Spin:
			StartCoroutine(PlayLoop());
			break;
		case PhaseMinigameRullet.State.Result:
			// Needs m_reward from RouletteAck, so PlayResult must come after the ack.
			panelResultReward.Play(m_reward);

			goBtnGloss.SetActive(false);

			goBtnSpinNormalBack.SetActive(false);
			goBtnSpinResultBack.SetActive(true);

			goResultReward.SetActive(true);

			if (m_reward.Type == MelmeRen.RewardType.Ball) {
				UpdateBallRewardState ();
			}
			break;
		}
		
		// effect //
		foreach (EffectObject obj in effectObjects) {
			// Effects run after the state's own setup, and every effect is shown or hidden for the
			// new state.
			PlayEffect(state, obj);
		}
	}
	
	IEnumerator PlayLoop() {
		m_loopStartTime_sec = TimeHelper.time;
		m_spinSpeed = FastSpinSpeed;
		// Spins at 700 degrees per time unit for at least 2 time units and for as long as the
		// server has not answered.
		while ((TimeHelper.time - m_loopStartTime_sec) < 2f || m_isRecvAck == false) {
			m_pieceParent.eulerAngles = new Vector3 (0, 0, m_pieceParent.eulerAngles.z - TimeHelper.updateDeltaTime * m_spinSpeed);
			yield return null;
		}
		
		// The angle only decreases, so sine going from negative to positive marks the wheel
		// passing 180 degrees; the stop phase begins there.
		m_prevAngle_sin = Mathf.Sin (m_pieceParent.eulerAngles.z * Mathf.Deg2Rad);
		
		while (true) {
			m_pieceParent.eulerAngles = new Vector3 (0, 0, m_pieceParent.eulerAngles.z - TimeHelper.updateDeltaTime * m_spinSpeed);

			float curAngle_sin = Mathf.Sin (m_pieceParent.eulerAngles.z * Mathf.Deg2Rad);
			if (m_prevAngle_sin < 0f && curAngle_sin > 0f) {
				break;
			}
			
			m_prevAngle_sin = curAngle_sin;
			
			yield return null;
		}
		
		AudioManager.Instance.StopAudioClip (loopAudioClip);
		AudioManager.Instance.PlayAudioClip (stopAudioClip);
		
		float curAngle_deg = m_pieceParent.eulerAngles.z;
		
		float lerpT = TimeHelper.updateDeltaTime;
		// Eases from the stop angle back to 0 as lerpT goes from 0 to 1, overshooting slightly.
		// Example: from 180 at lerpT 0.5, easeOutBack gives 11.25.
		while (lerpT < 1f) {
			m_pieceParent.eulerAngles = new Vector3(0, 0, easeOutBack(curAngle_deg, 0f, lerpT));
			
			lerpT += TimeHelper.updateDeltaTime;

			yield return null;
		}
		
		// Snaps exactly to 0 because the last eased step lands short of 1.
		m_pieceParent.eulerAngles = new Vector3 (0, 0, 0);

		if (m_resultDelegate != null) {
			m_resultDelegate();	
		}
	}
	
	IEnumerator WaitResult() {
		// One unit of wait before the reward sound, and another before the end callback.
		yield return new WaitForSeconds(1f);
		PlayRewardAudio (m_reward.Type);
		
		yield return new WaitForSeconds (1f);
		if (m_resultEndDelegate != null) {
			m_resultEndDelegate();
		}
	}
	
	void PlayRewardAudio(MelmeRen.RewardType type) {
		int index = 0;
		
		switch (type) {
		case MelmeRen.RewardType.Chip:
			index = (int)RewardClip.Chip;
			break;
		case MelmeRen.RewardType.Ticket:
			index = (int)RewardClip.Ticket;
			break;
		case MelmeRen.RewardType.Item:
			index = (int)RewardClip.Item;
			break;
		}
		
		// A ball reward matches no case here, so it plays no reward sound.
		switch (type) {
		case MelmeRen.RewardType.Chip:
		case MelmeRen.RewardType.Ticket:
		case MelmeRen.RewardType.Item:
			AudioManager.Instance.PlayAudioClip (rewardAudioClips[index]);
			break;
		}
	}
	
	void PlayEffect(PhaseMinigameRullet.State state, EffectObject effectObject) {
		int intState = (int)state;
		
		if (effectObject.stateActive [intState]) {
			effectObject.gameObject.SetActive(true);
			
			if (effectObject.animationObject != null) {
				string anim = string.Empty;
				
				// A state with an empty animation name only activates the object and leaves its
				// current animation running.
				if (!string.IsNullOrEmpty(effectObject.stateAnimations[intState])) {
					anim = effectObject.stateAnimations[intState];
				}
				
				if (string.IsNullOrEmpty(anim) == false) {
					effectObject.animationObject.Stop();
					effectObject.animationObject.Play(anim);
				}
			}
		} else {
			effectObject.gameObject.SetActive(false);
		}
	}
	
	void ClearPiece() {
		foreach (var piece in m_listPiece) {
			DestroyImmediate(piece);
		}

		m_listPiece.Clear ();
		m_winPiece = null;
	}
	
	void MakePiece(MelmeRen.CReward reward, int number) {
		GameObject goPiece = (GameObject)Instantiate (originalPiece);
		PanelRoulettePiece piece = goPiece.GetComponent<PanelRoulettePiece>();
		
		Utility.SetParentSaveChildLocalTranform(m_pieceParent.transform, goPiece.transform);
		piece.Play (reward, number);
		goPiece.SetActive (true);
		
		m_listPiece.Add (goPiece);
		
		// Piece 0 has no rotation relative to the parent, so it lines up when the wheel returns to
		// 0.
		if (number == 0) {
			m_winPiece = goPiece;
		}
	}

	void OnClickFunction(GameObject go) {
		if (go == btnSpin) {
			if (m_playSpinDelegate != null) {
				m_playSpinDelegate(1);
			}
		} else if (go == btnAutoSpin) {
			if (m_playSpinDelegate != null) {
				// Same count as the auto spin label but without the fallback to the maximum, so it can pass 0.
				int autoCount = Mathf.Min((int)(AccountManager.Instance.Cash / RouletteInfoManager.Instance.NeedCash), MaxAutoSpinCount);
					
				m_playSpinDelegate(autoCount);
			}
		}
	}
	
	/// <summary>
	/// Back-style ease with overshoot factor 0.5: it returns start at value 0 and end at value 1.
	/// </summary>
	float easeOutBack (float start, float end, float value) {
		float s = 0.5f;
		end -= start;
		value = (value / 1) - 1;
		return end * (value * value * ((s + 1) * value + s) + 1) + start;
	}
}
