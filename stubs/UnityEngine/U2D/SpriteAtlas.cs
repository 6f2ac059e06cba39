// Stand-in for UnityEngine.U2D.SpriteAtlas: a sheet of sprites looked up by name; each lookup gives a blank sprite of that name.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}
