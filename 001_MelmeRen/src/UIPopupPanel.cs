using UnityEngine;

/// <summary>
/// A panel that is shown with In (its in animation plays) and hidden with Out (its out animation
/// plays, then the object is deactivated) or OutNow. UIPopupPanelManager gives it the popup level
/// it was shown at; it has the focus while that level is the top one.
/// </summary>
public class UIPopupPanel : MonoBehaviourObject
{
	public string inAnimationName	= "PanelIn";
	public string outAnimationName	= "PanelOut";

	private bool	m_isCalledIn	= false;
	private bool	m_isShown		= false;
	private bool	m_isIning		= false;
	private bool	m_isOuting		= false;

	// Popup level the panel was shown at; -1 while it is not shown.
	internal int	popupLevel		= -1;

	public bool IsFocus
	{
		get { return m_isShown && !m_isOuting && popupLevel == UIPopupPanelManager.CurrentLevel; }
	}

	/// <summary>
	/// The panel is shown and its in animation has finished.
	/// </summary>
	public bool IsStopAnimation
	{
		get { return m_isShown && !m_isOuting && !IsAnimationPlaying(inAnimationName); }
	}

	public bool IsInOrOutAnimationPlaying
	{
		get { return m_isOuting || (m_isIning && IsAnimationPlaying(inAnimationName)); }
	}

	public void In()
	{
		UIPopupPanelManager.Register(this);

		bool isFirstCall = !m_isCalledIn;
		m_isCalledIn	= true;
		m_isShown		= true;
		m_isOuting		= false;

		SetActive(true);
		m_isIning = PlayAnimation(inAnimationName);

		OnIn(isFirstCall);
	}

	public void Out()
	{
		if (!m_isShown)
		{
			SetActive(false);
			return;
		}

		if (m_isOuting)
		{
			return;
		}

		m_isOuting	= true;
		m_isIning	= false;
		UIPopupPanelManager.Unregister(this);

		OnOut();

		if (!PlayAnimation(outAnimationName))
		{
			EndOut();
		}
	}

	public void OutNow()
	{
		bool wasShown = m_isShown && !m_isOuting;

		m_isOuting	= true;
		m_isIning	= false;
		UIPopupPanelManager.Unregister(this);

		if (wasShown)
		{
			OnOut();
		}

		if (_animation != null)
		{
			_animation.Stop();
		}

		EndOut();
	}

	private void EndOut()
	{
		m_isShown	= false;
		m_isOuting	= false;
		SetActive(false);
	}

	private bool PlayAnimation(string animationName)
	{
		if (string.IsNullOrEmpty(animationName) || _animation == null || !_gameObject.activeInHierarchy)
		{
			return false;
		}

		_animation.Play(animationName);
		return true;
	}

	private bool IsAnimationPlaying(string animationName)
	{
		return !string.IsNullOrEmpty(animationName) && _animation != null && _animation.IsPlaying(animationName);
	}

	void Update()
	{
		// A panel going out is no longer updated (PanelChallengeAccept closes itself on accept and
		// would otherwise take the cleared challenge for one answered elsewhere).
		if (m_isOuting)
		{
			if (!IsAnimationPlaying(outAnimationName))
			{
				EndOut();
			}
			return;
		}
		else if (m_isIning && !IsAnimationPlaying(inAnimationName))
		{
			m_isIning = false;
		}

		OnUpdate();
	}

	/// <summary>
	/// Called by the manager when the popups above this panel's level have closed.
	/// </summary>
	internal void Focus()
	{
		OnFocus();
	}

	protected virtual void OnIn(bool isFirstCall) {}
	protected virtual void OnOut() {}
	protected virtual void OnUpdate() {}
	protected virtual void OnFocus() {}
}
