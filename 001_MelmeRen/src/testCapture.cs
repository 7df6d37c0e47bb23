/*
 * MonoBehaviour declaring no members, so it does nothing when attached.
 */
using UnityEngine;


public class testCapture : MonoBehaviour
{
}
