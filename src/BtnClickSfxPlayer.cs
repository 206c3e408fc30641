using Lanvinor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;


namespace Game {
    /// <summary>
    /// Attaches to a button and plays click sound on click
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BtnClickSfxPlayer<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {
        /// <summary>
        /// Requires a Button on the same object; the listener is added once, on init.
        /// </summary>
        protected override void OnInit() {
            GetComponent<Button>().onClick.AddListener(() => { AudioController.Play("click"); });
        }
    }

    [DisallowMultipleComponent]
    public sealed class BtnClickSfxPlayer : BtnClickSfxPlayer<BtnClickSfxPlayer> { }
}
