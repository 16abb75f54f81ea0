// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas: hands out blank sprites by any asked name.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {

        public Sprite GetSprite(string name) => Resources.Blank<Sprite>(name);
    }
}
