// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems): only the members
// the game's scripts call.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        private Material _material;

        public Material material
        {
            get => _material ??= new Material();
            set => _material = value;
        }
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
