namespace Game
{
    /// <summary>
    /// Shortcuts to UIMan for `using static Game.UI`.
    /// </summary>
    public static class UI
    {
        public static T OpenPopup<T>(string address, bool unique = false) where T : PopupBase, new()
        {
            return UIMan.Instance.OpenPopup<T>(address, unique);
        }
    }
}
