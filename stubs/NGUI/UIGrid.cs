// Replacement for the NGUI toolkit: UIGrid, lays its active children out in cells, in child order or by name when sorted.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool sorted;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// The scene's arrangement is not known, so the cells lie in one row: the n-th child at
    /// x = cellWidth * n.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = NGUITools.ActiveChildren(transform, sorted);
        for (int i = 0; i < children.Count; i++)
        {
            Transform t = children[i];
            t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
        }
    }
}
