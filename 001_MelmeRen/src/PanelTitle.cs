/*
 * Title screen panel. Opening it shows the client version and clears the loop flag, and each
 * update starts the looping animation and particles once the intro animation has stopped and the
 * base class reports IsStopAnimation. PlayState and the progress methods update the status texts;
 * the spinner shows for every state except None, TitleIntro and Connected.
 */
using UnityEngine;

public class PanelTitle : UIPopupPanel
{
#region Inspector
	public GameObject loadingObject;
	public UILabel labelText;
	public UILabel labelTextSub;
	public UILabel labelVersion;
	public Animation inloopAnimationObject;
	public string loopAnimation;
	public ParticleSystem[] loopAnimationParticle;
#endregion

#region Private
	/// <summary>
	/// Guards OnUpdate so that PlayLoop starts only once after each opening.
	/// </summary>
	private bool m_isPlayLoopAnimation = false;
#endregion

#region Public
	public bool IsPlayLoopAnimation
	{
		get
		{
			return m_isPlayLoopAnimation;
		}
	}
#endregion

#region Protected
	protected override void OnIn( bool isFirstCall )
	{
		PlayVersionText();

		m_isPlayLoopAnimation = false;
	}

	/// <summary>
	/// Stops the loop animation; the particles keep running.
	/// </summary>
	protected override void OnOut()
	{
		inloopAnimationObject.Stop();
	}

	protected override void OnUpdate()
	{
		// Waits for both the intro animation and the base class's stop check before looping.
		if( m_isPlayLoopAnimation == false && inloopAnimationObject.isPlaying == false )
		{
			if( IsStopAnimation )
			{
				PlayLoop();
			}
		}
	}
#endregion

#region Public
	public void PlayState( PhaseTitle.State state )
	{
		// The localization key is built from the state's enum name, so each state needs its own
		// Title_Text_ and Title_SubText_ entries.
		labelText.text = Localization.instance.Get( string.Format( "Title_Text_{0}", state ) );
		labelTextSub.text = Localization.instance.Get( string.Format( "Title_SubText_{0}", state ) );
		switch( state )
		{
		case PhaseTitle.State.None:
		case PhaseTitle.State.TitleIntro:
		case PhaseTitle.State.Connected:
			loadingObject.SetActive( false );
			break;

		default:
			loadingObject.SetActive( true );
			break;
		}
	}

	public void PlayResourceUpdate( int percent )
	{
		labelText.text = Localization.instance.Get( "Title_Text_UpdateFile", percent );
	}

	public void PlayLoadResource( float percent )
	{
		// Takes a float percent, unlike PlayResourceUpdate, which takes an int.
		labelText.text = Localization.instance.Get( "Title_Text_LoadResourcePercent", percent );
	}

	public void PlayLoop()
	{
		inloopAnimationObject.Play( loopAnimation );
		PlayParticle( loopAnimationParticle );

		m_isPlayLoopAnimation = true;
	}
#endregion

#region Private
	void PlayParticle( ParticleSystem[] particles )
	{
		foreach( ParticleSystem particle in particles )
		{
			particle.Play();
		}
	}

	void PlayVersionText()
	{
		string versionText = Localization.instance.Get( "Title_Version", ClientVersion.ClientVersionText );
		labelVersion.text = versionText;
	}
#endregion
}
