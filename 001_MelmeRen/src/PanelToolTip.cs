/*
 * Each time the object is enabled, fills its UILabel, if any, with a random tooltip.
 */
using UnityEngine;

public class PanelToolTip : MonoBehaviourObject 
{
#region Behaviour
	void OnEnable()
	{
		UILabel label = GetComponent<UILabel>();
		if( label == null )
		{
			return;
		}

		label.text = ToolTipManager.Instance.GetRand();
	}
#endregion
}
