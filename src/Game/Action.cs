/*
 * Enumerations for the game's event identifiers, window kinds, popup kinds and UI layers. Their
 * values are implicit, so each member's number follows its position from zero, and reordering or
 * inserting members changes those numbers.
 */
namespace Game
{
    /// <summary>
    /// Events has 29 members, numbered 0 to 28 from GameLoaded to OpenBlock.
    /// </summary>
    public enum Events
    {
        GameLoaded ,
        BackToMain ,
        OpenWindow ,
        OpenPopup ,
        OnTutorialFinish ,
        GameStartTransition ,
        LevelStart ,
        LevelWin ,
        LevelLose ,
        LevelRestart ,
        LevelContinueByProp ,
        UseProp ,
        GameReward ,
        GameCellStored ,
        GameCellReturned ,
        RefreshCoin ,
        RefreshEnergy ,
        RefreshBankCoin ,
        RefreshHead,
        RefreshName,
        RefreshRoom,
        RefreshTheme,
        RefreshFurnitureState ,
        RefreshFurnitureIcon ,
        RefreshFurnitures ,
        FurnitureLocked ,
        OpenRoom ,
        OpenTheme ,
        OpenBlock ,
    }

    public enum WindowType
    {
        EntryMain ,
        GameMain ,
        RoomMain ,
    }

    public enum PopupType
    {
        Default ,
        Shop ,
        GameSettings ,
        Settings ,
        GameSuccess ,
        GameFail ,
    }

    public enum UILayer
    {
        Content ,
        Popup ,
        Toast ,
        Top ,
        Tutorial ,
    }
}
