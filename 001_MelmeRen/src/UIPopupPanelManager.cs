using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Shows panels in levels. Level 0 is the screen: Play brings panels in at the current level.
/// PlayPopup opens a new level above it (modal); a level closes when its last panel goes out, and
/// the panels of the level below get the focus back.
/// </summary>
public static class UIPopupPanelManager
{
	private static List<List<UIPopupPanel>>	s_levels	= new List<List<UIPopupPanel>>() { new List<UIPopupPanel>() };
	private static List<UIPopupPanel>		s_panels	= new List<UIPopupPanel>();	// every panel shown so far
	private static UIPopupPanel				s_playPanel	= null;						// main panel of the last Play

	public static int CurrentLevel
	{
		get { return s_levels.Count - 1; }
	}

	/// <summary>
	/// The main panel of the last Play has gone out (its out animation is over).
	/// </summary>
	public static bool IsProcessed
	{
		get { return s_playPanel == null || !s_playPanel._gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// A panel is animating in or out: input waits for it.
	/// </summary>
	public static bool IsActiveInputDefence
	{
		get
		{
			foreach (UIPopupPanel panel in s_panels)
			{
				if (panel != null && panel._gameObject.activeInHierarchy && panel.IsInOrOutAnimationPlaying)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Brings the panel and the ones that go with it in at the current level.
	/// </summary>
	public static void Play(UIPopupPanel panel, params UIPopupPanel[] together)
	{
		s_playPanel = panel;
		InAll(panel, together);
	}

	/// <summary>
	/// Opens a new popup level holding the panel and the ones that go with it.
	/// </summary>
	public static void PlayPopup(UIPopupPanel panel, params UIPopupPanel[] together)
	{
		s_levels.Add(new List<UIPopupPanel>());
		InAll(panel, together);
		Compact();
	}

	public static void CloseAll()
	{
		foreach (UIPopupPanel panel in s_panels.ToArray())
		{
			if (panel != null)
			{
				panel.OutNow();
			}
		}

		s_levels.Clear();
		s_levels.Add(new List<UIPopupPanel>());
		s_panels.Clear();
		s_playPanel = null;
	}

	private static void InAll(UIPopupPanel panel, UIPopupPanel[] together)
	{
		if (panel != null)
		{
			panel.In();
		}

		if (together != null)
		{
			foreach (UIPopupPanel p in together)
			{
				if (p != null)
				{
					p.In();
				}
			}
		}
	}

	// UIPopupPanel.In: the panel joins the top level.
	internal static void Register(UIPopupPanel panel)
	{
		s_panels.RemoveAll(p => p == null);
		if (!s_panels.Contains(panel))
		{
			s_panels.Add(panel);
		}

		foreach (List<UIPopupPanel> level in s_levels)
		{
			level.Remove(panel);
		}

		s_levels[CurrentLevel].Add(panel);
		Compact();
	}

	// UIPopupPanel.Out / OutNow: the panel leaves its level.
	internal static void Unregister(UIPopupPanel panel)
	{
		panel.popupLevel = -1;

		foreach (List<UIPopupPanel> level in s_levels)
		{
			level.Remove(panel);
		}

		Compact();
	}

	// Drops the popup levels that have no panel left; when the top one closes, the level below gets the focus.
	private static void Compact()
	{
		List<UIPopupPanel> lastTop = s_levels[CurrentLevel];

		for (int i = s_levels.Count - 1; i >= 0; --i)
		{
			s_levels[i].RemoveAll(p => p == null);
			if (s_levels[i].Count == 0 && i > 0)
			{
				s_levels.RemoveAt(i);
			}
		}

		for (int i = 0; i < s_levels.Count; ++i)
		{
			foreach (UIPopupPanel panel in s_levels[i])
			{
				panel.popupLevel = i;
			}
		}

		if (!s_levels.Contains(lastTop))
		{
			foreach (UIPopupPanel panel in s_levels[CurrentLevel].ToArray())
			{
				panel.Focus();
			}
		}
	}
}
