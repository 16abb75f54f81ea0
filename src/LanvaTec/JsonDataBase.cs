namespace LanvaTec
{
    /// <summary>
    /// Common head of the SDK's JSON answers: code "0" means success, msg is the text to show.
    /// </summary>
    [System.Serializable]
    public class JsonDataBase
    {
        public string code;
        public string msg;

        public bool Success => code == "0";
    }
}
