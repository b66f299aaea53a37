// Stand-in for TextMeshPro, so that the game's scripts run without it. Texts are kept, not drawn.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
