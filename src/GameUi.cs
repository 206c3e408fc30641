using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    /// <summary>
    /// Use to get scene referencies like scene ui etc.
    /// </summary>
    public class GameUi<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        public TextMeshProUGUI currencyText;

        public Button settingsBtn;

        /// <summary>
        /// Nothing to set up; the class only holds scene references.
        /// </summary>
        protected override void OnInit() {
            
        }
    }

    [DisallowMultipleComponent]
    public sealed class GameUi : GameUi<GameUi> { }
}
