/*
 * Empty component class; adding it changes nothing at runtime.
 */
using UnityEngine;

public class testFacebook : MonoBehaviour
{
}
