// Replacement for the NGUI toolkit: NGUITools, helpers over the object tree.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// The first T on the object or one of its parents, or null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // GetComponent would add a missing T on objects the scene stand-in built.
            foreach (T comp in t.GetComponentsInChildren<T>(true))
            {
                if (comp.gameObject == t.gameObject) return comp;
            }
        }
        return null;
    }

    /// <summary>
    /// The active children of a grid or table, by name when sorted.
    /// </summary>
    internal static List<Transform> ActiveChildren(Transform parent, bool sorted)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf) children.Add(child);
        }
        if (sorted) children.Sort((a, b) => string.Compare(a.name, b.name));
        return children;
    }
}
