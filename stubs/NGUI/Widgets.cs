// Stand-in for NGUI's widgets (UIWidget, UIBasicSprite, UISprite, UILabel), UIPanel and UIProgressBar: components
// that hold what the game sets on them (text, sprite name, colour and alpha, size, fill); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum AspectRatioSource { Free, BasedOnHeight }

    public Color color = new Color(1f, 1f, 1f, 1f);
    public int height = 100;
    public AspectRatioSource keepAspectRatio;

    public float alpha { get { return color.a; } set { color.a = value; } }

    // Would size the widget to its art; there is no art here, so the size stays as set.
    public void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Filled }

    public Type type;
    public float fillAmount = 1f;
    public bool invert;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
