/*
 * On Start, binds subTexture to the named shader property of this object's UITexture if both are
 * set.
 */
using UnityEngine;

public class UITextureSubTexture : MonoBehaviour
{
    public Texture subTexture;
    public string propertyName = "_Alpha";

	// Use this for initialization
	void Start ()
    {
        if (!string.IsNullOrEmpty(propertyName) && subTexture != null)
        {
            var texture = GetComponent<UITexture>();
            texture.SetTexture(propertyName, subTexture);
        }
    }
}
