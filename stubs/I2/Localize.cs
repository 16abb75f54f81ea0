// Stand-in for I2 Localization's Localize component and LanguageSourceData: terms are kept; with no language data the text stays as it is.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term { get; private set; }

        public void SetTerm(string primary)
        {
            Term = primary;
        }
    }

    public class LanguageSourceData
    {
    }
}
