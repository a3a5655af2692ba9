// Stand-in for the engine's UI graphics (Graphic, Text, Image), written for this project: plain state, no rendering.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string m_text = "";

        public string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class Image : Graphic
    {
        float m_fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}
