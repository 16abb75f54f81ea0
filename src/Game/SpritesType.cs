/*
 * Sprite atlas kinds, numbered from 0 in order, CommonAtlas through SignInAtlas.
 */
namespace Game
{
    public enum SpritesType
    {
        CommonAtlas ,
        SettingAtlas ,
        TaskAtlas ,
        FurnitureAtlas ,
        HeadAtlas ,
        GameAtlas,
        ShopAtlas,
        BuffAtlas,
        SignInAtlas,
    }
}
