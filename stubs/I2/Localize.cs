// Stand-in for I2 Localization's Localize component and LanguageSourceData: with no language data the text stays as it is.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public void SetTerm(string primary)
        {
        }
    }

    public class LanguageSourceData
    {
    }
}
