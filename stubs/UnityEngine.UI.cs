// Stand-in for Unity's UI package, so that the game's scripts run without it. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
