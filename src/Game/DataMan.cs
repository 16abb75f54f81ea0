/*
 * Init takes config text, or, when none is given, the text of the GameConfig TextAsset loaded from
 * Resources.
 */
using SYROTO;
using UnityEngine;

namespace Game {
    public class DataMan : GSingleton<DataMan> {
        public void Init(string source = "") {
            if (string.IsNullOrEmpty(source)) {
                TextAsset textAsset = Resources.Load<TextAsset>("GameConfig");
                if (textAsset != null) {
                    source = textAsset.text;
                }
            }
        }
    }
}
