using UnityEngine;

/// <summary>
/// The touch (mouse button 0) and the back key, over UnityEngine.Input.
/// </summary>
public static class InputHelper
{
	/// <summary>
	/// The touch is held.
	/// </summary>
	public static bool IsPress
	{
		get { DragHelper.Track(); return Input.GetMouseButton(0); }
	}

	/// <summary>
	/// The touch went down this frame.
	/// </summary>
	public static bool IsPressed
	{
		get { DragHelper.Track(); return Input.GetMouseButtonDown(0); }
	}

	/// <summary>
	/// The back key (Escape) went down this frame.
	/// </summary>
	public static bool IsPressedBackButton
	{
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}

	/// <summary>
	/// The touch in screen pixels.
	/// </summary>
	public static Vector3 TouchPos
	{
		get { DragHelper.Track(); return Input.mousePosition; }
	}

	/// <summary>
	/// The touch in screen units: 0..1 across the width and the height.
	/// </summary>
	public static Vector3 TouchPos01
	{
		get
		{
			Vector3 pos = TouchPos;
			return new Vector3(pos.x / Screen.width, pos.y / Screen.height, 0.0f);
		}
	}

	/// <summary>
	/// The device's tilt (gravity in device axes). There is no tilt sensor here: the device lies flat.
	/// </summary>
	public static Vector3 tilt
	{
		get { return Vector3.zero; }
	}
}
