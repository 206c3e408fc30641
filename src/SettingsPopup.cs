/*
 * Opens and closes the settings popup through the screen manager and keeps the music label in step
 * with the toggle. Only the close button gets a listener here; the toggle and the other buttons
 * get none. The label changes only when UpdateMusicToggleView is called after the toggle changes.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Settings: music toggle and its label, restore purchases, policy settings and the legal links.
    /// </summary>
    public class SettingsPopup<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
        public Button closeBtn;
        public Toggle musicToggle;
        public TextMeshProUGUI musicStateText;
        public Button restorePurchasesBtn;
        public Button policySettingsBtn;
        public Button termsConditionsBtn;
        public Button privacyPolicyBtn;

        public bool IsShown => C.I.screenM.IsShown(ScreenID.SettingsPopup);

        protected override void OnInit()
        {
            closeBtn.onClick.AddListener(Close);
        }

        public void Show() => C.I.screenM.GoTo(ScreenID.SettingsPopup);

        public void Close()
        {
            // Closing while not shown does nothing, so a repeated Close changes no screen.
            if (IsShown)
                C.I.screenM.ClosePopup(ScreenID.SettingsPopup);
        }

        public void UpdateMusicToggleView()
        {
            // Reads isOn at call time, so the label stays stale until this is called again.
            musicStateText.text = musicToggle.isOn ? "music on" : "music off";
        }
    }

    [DisallowMultipleComponent]
    public sealed class SettingsPopup : SettingsPopup<SettingsPopup> { }
}
