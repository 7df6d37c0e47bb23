/// <summary>
/// On Awake, adds to localScale.y by how far the screen's height-to-width ratio exceeds 1.5, scaled
/// by 960. For example, 640x1136 gives 960*(1.775/1.5)-960 = 176, and a 1.5 ratio adds 0.
/// </summary>
public class SpriteResizer : UnityEngine.MonoBehaviour
{
    public const float DEFAULT_SCREEN_WIDTH = 640f;
    public const float DEFAULT_SCREEN_HEIGHT = 960f;

    #region MONO_BEHAVIOUR
    void Awake()
    {
        UpdateResize();
    }
    #endregion

	void UpdateResize()
    {
        var tf = transform;
        var localScale = tf.localScale;

        float wideFx = UnityEngine.Screen.width;
        float wideFy = UnityEngine.Screen.height;
        var wideFratio = wideFy / wideFx;
        var wideFdiv = 1.5f;
        var wideFnewY = DEFAULT_SCREEN_HEIGHT * (wideFratio / wideFdiv) - DEFAULT_SCREEN_HEIGHT;

        localScale.y += wideFnewY;            

        tf.localScale = localScale;
    }
}
