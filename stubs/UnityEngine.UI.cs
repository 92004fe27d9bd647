// Stand-in for Unity's UI components: plain holders of what a player would see.
namespace UnityEngine.UI
{
    public sealed class Image : Behaviour
    {
        public Sprite sprite;
    }

    public sealed class Text : Behaviour
    {
        public string text = "";
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        public float alpha = 1;
        public void SetAlpha(float value) => alpha = value;
    }
}
