using UnityEngine;

#if UNITY_XBOX360 || UNITY_IPHONE || UNITY_ANDROID || UNITY_BLACKBERRY || UNITY_METRO
using MiniJSON;
#endif

public class TestBKGS : MonoBehaviour
{
}
