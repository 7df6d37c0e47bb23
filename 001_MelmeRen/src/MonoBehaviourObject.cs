/*
 * Gives subclasses the Transform, GameObject, Animation and Rigidbody through properties that look
 * each one up on first use and keep it, with shortcuts for position, rotation and active state
 * built on the kept Transform and GameObject.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour with the often used components looked up once and kept.
/// </summary>
public class MonoBehaviourObject : MonoBehaviour
{
	private Transform	m_transform;
	private GameObject	m_gameObject;
	private Animation	m_animation;
	private Rigidbody	m_rigidbody;

	public Transform _transform
	{
		get { if (m_transform == null) m_transform = transform; return m_transform; }
	}

	public GameObject _gameObject
	{
		get { if (m_gameObject == null) m_gameObject = gameObject; return m_gameObject; }
	}

	public Animation _animation
	{
		// The == null test is Unity's, so a component that is missing or destroyed is looked up
		// again on each access, and the property returns null while none is attached.
		get { if (m_animation == null) m_animation = GetComponent<Animation>(); return m_animation; }
	}

	public Rigidbody _rigidbody
	{
		get { if (m_rigidbody == null) m_rigidbody = GetComponent<Rigidbody>(); return m_rigidbody; }
	}

	public Vector3 _position
	{
		get { return _transform.position; }
		set { _transform.position = value; }
	}

	public Vector3 _localPosition
	{
		get { return _transform.localPosition; }
		set { _transform.localPosition = value; }
	}

	public Quaternion _rotation
	{
		get { return _transform.rotation; }
		set { _transform.rotation = value; }
	}

	public bool _activeSelf
	{
		get { return _gameObject.activeSelf; }
	}

	public void SetActive(bool active)
	{
		_gameObject.SetActive(active);
	}
}
