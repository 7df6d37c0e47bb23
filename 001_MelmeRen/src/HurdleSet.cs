/*
 * Starts every HurdleBase under this object when it wakes and records where its
 * QuestionBoxPosition markers stand at that moment. GetQuestionBoxPosition picks one of those
 * points at random, each index equally likely, or falls back to BowlingDefine's default when there
 * are none.
 */
using UnityEngine;
using System.Collections.Generic;

public class HurdleSet : MonoBehaviourObject {
	private List<Vector3> m_questionBoxPositions = new List<Vector3>();

	void Awake()
	{
		HurdleBase [] hurdles = GetComponentsInChildren<HurdleBase>();
		foreach(HurdleBase comp in hurdles)
		{
			comp.Play();
		}

		QuestionBoxPosition [] poss = GetComponentsInChildren<QuestionBoxPosition>();
		foreach(QuestionBoxPosition comp in poss)
		{
			m_questionBoxPositions.Add(comp.transform.position);
		}
	}

	public Vector3 GetQuestionBoxPosition()
	{
		if(m_questionBoxPositions == null)
			return BowlingDefine.default_questionbox_position;

		//no hurdle
		if(m_questionBoxPositions.Count == 0)
			return BowlingDefine.default_questionbox_position;

		return m_questionBoxPositions[Random.Range(0, m_questionBoxPositions.Count)];
	}
}
