using LanvaTec;

/// <summary>
/// The bound messenger account as the SDK's getUserInfo gives it.
/// </summary>
[System.Serializable]
public class WXUserInfo
{
    public string userId;
    public string wx_uname;
    public string wx_uavatar;

    public static WXUserInfo Parse(string json)
    {
        return JsonParser.ToObject<WXUserInfo>(json);
    }
}
