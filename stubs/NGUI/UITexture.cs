// Replacement for the NGUI toolkit: UITexture, a widget drawing one texture (the screen prints mainTexture).
using System.Collections.Generic;
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
    public Shader shader;

    Dictionary<string, Texture> mMaterialTextures = new Dictionary<string, Texture>();

    /// <summary>
    /// Sets a texture property of the widget's material, such as "_Alpha".
    /// </summary>
    public void SetTexture(string propertyName, Texture texture)
    {
        mMaterialTextures[propertyName] = texture;
    }
}
