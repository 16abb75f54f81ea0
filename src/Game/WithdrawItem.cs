namespace Game
{
    /// <summary>
    /// One withdrawal tier. type 1 is the new-player tier, 1001 a time-limited offer (expireTime in
    /// ms); residue is the number of times left, -1 for no limit.
    /// </summary>
    [System.Serializable]
    public class WithdrawItem
    {
        public int id;
        public int type;
        public string balance;
        public int residue;
        public string tipBar1;
        public int daysLogin;
        public int totalDdays;
        public int totalLevel;
        public long expireTime;
    }
}
