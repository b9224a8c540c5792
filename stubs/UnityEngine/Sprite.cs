// Stand-in for Unity's UnityEngine.Sprite (the engine is not here; see README).
namespace UnityEngine
{
    // A blank placeholder: a sprite has only its name here.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
