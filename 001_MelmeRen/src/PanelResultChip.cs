/*
 * Turns on the chip effect for the first tier whose value reaches the game's entry chip and turns
 * off all the others, choosing the player and rival sides by the last result.
 */
using UnityEngine;

public class PanelResultChip : MonoBehaviour
{
	public int[] chipEffectValues;
	public GameObject[] chipEffectsMe;
	public GameObject[] chipEffectsRival;

	public void Play()
	{
		int cnt = chipEffectValues.Length;
		bool isFound = false;
		bool isLastWin = BowlingGameSystem.Instance.IsLastWin;
		bool isLastDraw = BowlingGameSystem.Instance.IsLastDraw;
		long lastGameChip = BowlingGameSystem.Instance.CurrentGameEntryChip;

		for (int i = 0; i < cnt; i++)
		{
			// For example, values {100, 500, 1000} with an entry of 300 pick index 1. A draw
			// lights both sides, a win lights only mine and a loss only the rival's; an entry
			// above every value lights nothing.
			if (isFound == false && chipEffectValues[i] >= lastGameChip)
			{
				chipEffectsMe[i].SetActive(isLastWin || isLastDraw);
				chipEffectsRival[i].SetActive(!isLastWin || isLastDraw);
				
				isFound = true;
			}
			else
			{
				chipEffectsMe[i].SetActive(false);
				chipEffectsRival[i].SetActive(false);
			}
		}
	}
}
