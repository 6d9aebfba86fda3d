// Stand-in for Unity's uGUI (UnityEngine.UI) parts the boot canvas uses: Text, Image and Scrollbar, holding their
// values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Scrollbar : MonoBehaviour
    {
        [SerializeField] float mValue;

        public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
    }
}
