using UnityEngine;

/// <summary>
/// Marks a spot in a hurdle set where a question box may be put (HurdleSet reads its position).
/// </summary>
public class QuestionBoxPosition : MonoBehaviour
{
}
