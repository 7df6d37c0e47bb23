/*
 * A component whose Start and Update methods are empty.
 */
using UnityEngine;

public class SingleGameUIScore : MonoBehaviour 
{
	void Start () {
	
	}
	

	void Update () {
	
	}
}
