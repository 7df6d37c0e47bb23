using UnityEngine;

/// <summary>
/// The lane's fittings: the trigger the ball rolls into when thrown, the gutters on both sides,
/// the gutter guards raised by the no-gutter item for one ball, and the pit wall behind the pins.
/// </summary>
public class BowlingRail : MonoBehaviourObject
{
	// 넓은 면은 아주 큰 구의 표면으로 만든다.
	private const float wallRadius = 500.0f;

	public GameObject	rollZone;
	public GameObject	gutterLeft;
	public GameObject	gutterRight;
	public GameObject	gutterDefenceLeft;
	public GameObject	gutterDefenceRight;
	public GameObject	pit;

	public float		laneHalfWidth = 2.4f;		// 레인 가운데에서 거터까지
	public float		laneLength = 20.0f;			// 공이 놓이는 곳에서 1번 핀까지
	public float		pitDistance = 60.0f;		// 공이 놓이는 곳에서 핀 뒤 벽까지 (튕겨 나온 공과 핀이 라운드 안에 돌아오지 않게 멀리)

	void Awake()
	{
		// 던진 공이 처음 들어가는 트리거 (공이 굴러가기 시작)
		SetCollider(rollZone, new Vector3(0.0f, 0.0f, -2.5f), 1.0f, true, "Untagged");

		// 공의 중심이 레인 밖으로 나가면 거터
		float gutterCenter = laneHalfWidth + 0.5f + wallRadius;
		SetCollider(gutterLeft, new Vector3(gutterCenter, 0.0f, -laneLength * 0.5f), wallRadius, true, "gutter");
		SetCollider(gutterRight, new Vector3(-gutterCenter, 0.0f, -laneLength * 0.5f), wallRadius, true, "gutter");

		// 거터 방어: 레인 바닥처럼 공을 튕겨 레인 안에 둔다.
		float defenceCenter = laneHalfWidth + 0.4f + wallRadius;
		SetCollider(gutterDefenceLeft, new Vector3(defenceCenter, 0.0f, -laneLength * 0.5f), wallRadius, false, "bottom");
		SetCollider(gutterDefenceRight, new Vector3(-defenceCenter, 0.0f, -laneLength * 0.5f), wallRadius, false, "bottom");

		SetCollider(pit, new Vector3(0.0f, 0.0f, -pitDistance - wallRadius), wallRadius, false, "Untagged");
	}

	private void SetCollider(GameObject go, Vector3 center, float radius, bool isTrigger, string tagName)
	{
		go.transform.localPosition = center;
		go.transform.localScale = Vector3.one * (radius * 2.0f);
		go.tag = tagName;
		go.GetComponent<Collider>().isTrigger = isTrigger;
	}

	private void SetGutterDefence(bool isDefence)
	{
		gutterDefenceLeft.SetActive(isDefence);
		gutterDefenceRight.SetActive(isDefence);
		gutterLeft.SetActive(!isDefence);
		gutterRight.SetActive(!isDefence);
	}

	public void ReadyGame()
	{
		SetGutterDefence(false);
	}

	// 공마다 거터 방어는 내려간다.
	public void PlayRound()
	{
		SetGutterDefence(false);
	}

	public void PlayGutterDefence()
	{
		SetGutterDefence(true);
	}
}
