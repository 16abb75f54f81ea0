/*
 * Category IDs: None is 0, items run 1 to 8, Theme is 101 and Cabinet 102.
 */
namespace Game
{
    /// <summary>
    /// 各分类的ID 200以上自行扩充制作
    /// </summary>
    public enum FurnitureType
    {
        None ,

        Sofa = 1 ,
        Endtable ,
        Light ,
        Curtain ,
        Carpet ,
        Stool ,
        Table ,
        Decoration ,

        Theme = 101 ,
        Cabinet ,
    }
}
