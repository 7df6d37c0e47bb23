using UnityEngine;

/// <summary>
/// A trigger zone of the lane (tag "addforcezone") that pushes the ball passing through it: along
/// forceDirection when isUseForce, else along the ball's own travel.
/// </summary>
public class AddForceZone : MonoBehaviour
{
	public float	addforce = 0.0f;
	public bool		isUseForce = false;
	public Vector3	forceDirection = Vector3.zero;
}
