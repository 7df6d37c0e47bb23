// Replacement for the NGUI toolkit: UITable, lays its active children out one under another, in child order or by name when sorted.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public bool sorted;

    /// <summary>
    /// Without art the widgets' sizes are unknown, so each child takes one row of 100 units.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = NGUITools.ActiveChildren(transform, sorted);
        for (int i = 0; i < children.Count; i++)
        {
            Transform t = children[i];
            t.localPosition = new Vector3(0f, -100f * i, t.localPosition.z);
        }
    }
}
