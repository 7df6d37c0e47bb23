/*
 * Shows the reward from a question box during play. Play activates only the child for the box
 * type, writes the amount and starts that child's entry animation. For cash, chip, ticket and item
 * boxes, a coroutine waits for the animation to end and then hides the panel. A tilt-reverse box
 * stays up until Stop plays its exit animation.
 */
using UnityEngine;
using System.Collections;

public class PanelGameTopBonus : MonoBehaviourObject
{
	public GameObject	cashObject;
	public UILabel		labelCash;
	public Animation	cashAnim;
	public string		cashInAnimName;

	public GameObject	chipObject;
	public UILabel		labelChip;
	public Animation	chipAnim;
	public string		chipInAnimName;

	public GameObject	ticketObject;
	public UILabel		labelTicket;
	public Animation	ticketAnim;
	public string		ticketInAnimName;
	
	public GameObject	ingameitemObject;
	public GameObject	sizeUpItemObject;
	public UILabel		labelIngameItem;
	public Animation	ingameitemAnim;
	public string		ingameitemInAnimName;
	
	public GameObject	tiltReverseObject;
	public Animation	tiltReverseAnim;
	public string		tiltReverseInAnimName;
	public string		tiltReverseOutAnimName;

	private QuestionBoxInfo m_questionBoxInfo;

	// OnDisable
	void OnDisable()
	{
		StopAllCoroutines();
	}

	// Play
	public void Play(QuestionBoxInfo info)
	{
		// Each child shows only for its own type, so at most one is visible.
		cashObject.SetActive(info.type == CommonDefine.QuestionBoxType.Cash);
		chipObject.SetActive(info.type == CommonDefine.QuestionBoxType.Chip);
		ticketObject.SetActive(info.type == CommonDefine.QuestionBoxType.Ticket);
		ingameitemObject.SetActive(info.type == CommonDefine.QuestionBoxType.InGameItem);
		tiltReverseObject.SetActive(info.type == CommonDefine.QuestionBoxType.TiltReverse);
		
		SetActive(true);

		switch (info.type) {
		case CommonDefine.QuestionBoxType.Cash:
			labelCash.text = Localization.instance.Get("GameTop_Bonus_Amount", info.amount);
			PlayAnimationAndStop(cashAnim, cashInAnimName);
			break;
		case CommonDefine.QuestionBoxType.Chip:
			labelChip.text = Localization.instance.Get("GameTop_Bonus_Amount", info.amount);
			PlayAnimationAndStop(chipAnim, chipInAnimName);
			break;
		case CommonDefine.QuestionBoxType.Ticket:
			labelTicket.text = Localization.instance.Get("GameTop_Bonus_Amount", info.amount);
			PlayAnimationAndStop(ticketAnim, ticketInAnimName);
			break;
		case CommonDefine.QuestionBoxType.InGameItem:
		{
			labelIngameItem.text = Localization.instance.Get("GameTop_Bonus_Amount", info.amount);
			// The size-up icon appears only when the awarded item is size-up.
			sizeUpItemObject.SetActive(info.itemId == (int)CommonDefine.InGameItem.SizeUp);
			PlayAnimationAndStop(ingameitemAnim, ingameitemInAnimName);
		}
			break;
		case CommonDefine.QuestionBoxType.TiltReverse:
			// There is no wait-and-hide here, so the tilt-reverse effect stays until Stop is
			// called.
			PlayAnimation(tiltReverseAnim, tiltReverseInAnimName);
			break;
		}
	}

	public void Stop()
	{
		// With no stored info, the panel hides at once; with a tilt-reverse box, it plays the exit
		// animation, and the end of that animation hides it.
		if (m_questionBoxInfo == null) {
			StopNow();
		} else if (m_questionBoxInfo.type == CommonDefine.QuestionBoxType.TiltReverse) {
			PlayAnimationAndStop(tiltReverseAnim, tiltReverseOutAnimName);
		}
	}

	public void StopNow()
	{
		SetActive(false);
	}

	private void PlayAnimationAndStop(Animation anim, string name)
	{
		PlayAnimation(anim, name);
		StartCoroutine(AnimationWaitAndStop(anim));
	}
	
	private void PlayAnimation(Animation anim, string name)
	{
		anim.Play(name);
	}
	
	/// <summary>
	/// Checks Animation.isPlaying once per frame and hides the panel on the first frame it is
	/// false; OnDisable stops this wait.
	/// </summary>
	private IEnumerator AnimationWaitAndStop(Animation anim)
	{
		while (true) {
			if (!anim.isPlaying) break;
			yield return 0;
		}
		StopNow();
	}
}
