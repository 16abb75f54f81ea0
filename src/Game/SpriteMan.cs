/*
 * Returns sprites by name from three atlases. Each atlas is loaded through ResMan on its first
 * request and kept in its field for later calls.
 */
using SYROTO;
using UnityEngine;
using UnityEngine.U2D;

namespace Game
{
    public class SpriteMan : GSingleton<SpriteMan>
    {
        private SpriteAtlas _headAtlas;
        private SpriteAtlas _roomFurnitureAtlas;
        private SpriteAtlas _commonAtlas;

        public Sprite GetHeadIcon(string headIcon)
        {
            // If the load returned null, the field stays null and the next call tries to load
            // again.
            if (_headAtlas == null)
            {
                _headAtlas = ResMan.LoadSpriteAtlas(G.Address.HeadSpriteAtlas);
            }
            // SpriteAtlas.GetSprite returns null when no sprite in the atlas matches the name.
            return _headAtlas.GetSprite(headIcon);
        }

        public Sprite GetFurnitureIcon(string name)
        {
            if (_roomFurnitureAtlas == null)
            {
                _roomFurnitureAtlas = ResMan.LoadSpriteAtlas(G.Address.AtlasRoomFurniture);
            }
            return _roomFurnitureAtlas.GetSprite(name);
        }
        public Sprite GetCommonIcon(string name)
        {
            if (_commonAtlas == null)
            {
                _commonAtlas = ResMan.LoadSpriteAtlas(G.Address.CommonSpriteAtlas);
            }
            return _commonAtlas.GetSprite(name);
        }
    }
}
