/*
 * Empty MonoBehaviour with no fields, methods or runtime effect.
 */
using UnityEngine;

public class testBallAndPinAttribute : MonoBehaviour
{
}
