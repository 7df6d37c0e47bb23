/*
 * Waits 0.2 seconds so the current screen can render, then quits the application.
 */
using UnityEngine;
using System.Collections;

// 잠시 렌더링을 기다린 후 앱을 종료합니다.
public class Quit : MonoBehaviour
{
	public const float quitDelayTime = 0.2f;

	private void Start()
	{
		StartCoroutine( WaitRenderAndQuit() );
	}

	private IEnumerator WaitRenderAndQuit()
	{
		yield return new WaitForSeconds( quitDelayTime );

		Application.Quit();
	}
}
