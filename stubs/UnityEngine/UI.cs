// Stand-in for the Unity engine: the UI components that the game scripts use.
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
