// Stand-in for UnityEngine.UI: the Text, Toggle and CanvasGroup that the menus set. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
