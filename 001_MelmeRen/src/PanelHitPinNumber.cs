/*
 * Shows only the object for the number of pins knocked down and runs In; a count with no matching
 * object leaves the panel as it was.
 */
using UnityEngine;

public class PanelHitPinNumber : UIPopupPanel
{
	public GameObject[] pinNumber;

	public void Play(int pinFallCount)
	{
		if(pinFallCount >= pinNumber.Length)
		{
			return;
		}

		if(pinNumber[pinFallCount] == null)
		{
			return;
		}

		for(int i = pinNumber.Length, j = 0; j < i; ++j)
		{
			if(pinNumber[j] == null)
			{
				continue;
			}

			pinNumber[j].SetActive(j == pinFallCount);
		}

		In();
	}
}
