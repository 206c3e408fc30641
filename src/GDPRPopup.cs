/*
 * Consent popup with a consent panel and a settings panel that holds two toggles. Consent and each
 * toggle are stored in PlayerPrefs as 1 or 0, and a missing key reads as false. Awake wires the
 * buttons and seeds the toggles. It then either shows the consent panel or, if consent was already
 * stored, accepts straight away. Accepting closes the popup, stores consent and loads the next
 * scene. Update closes the whole popup whenever both panels are hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Lanvinor;

namespace Game {
    public class GDPRPopup : LanvinorComponent<GDPRPopup> {
        /// <summary>
        /// Scene loaded once consent is accepted. If empty, a warning is logged and no scene loads.
        /// </summary>
        public string nextSceneAfterConcentAccepted = "game";
        public string playerPrefsKeyConscent = "GDPRconscentAccepted";
        public string playerPrefsKeyToggle0 = "GDPRtoggle0";
        public string playerPrefsKeyToggle1 = "GDPRtoggle1";

        public RectTransform conscent;
        public Button acceptBtn;
        public Button settingsBtn;
        public RectTransform settings;
        public Button saveSettingsBtn;
        public Button privacyPolicyBtn;
        public Button termsOfUseBtn;
        public Toggle toggle0;
        public Toggle toggle1;

		[DisableInEditorMode, ShowInInspector]
		bool isShowingSettings; //settings popup shown

        public bool ignorePlayerPrefs; //if true - conscent popup is always shown

        /// <summary>
        /// Tracks the popup's own GameObject, not either panel.
        /// </summary>
        public bool IsShown {
            get {
                return this.gameObject.activeSelf;
            }
        }

        private void Awake() {
            Log.Application("GDPRPopup Awake");

            //event listeners
            acceptBtn.onClick.AddListener(OnAcceptConscentBtn);
			settingsBtn.onClick.AddListener(ShowSettings);
			saveSettingsBtn.onClick.AddListener(OnSaveSettingsBtn);
            privacyPolicyBtn.onClick.AddListener(()=>{Application.OpenURL(GameStatic.privacyPolicyUrl);});
            termsOfUseBtn.onClick.AddListener(()=>{Application.OpenURL(GameStatic.termsOfUseUrl);});

            //toggles
            if (!PlayerPrefs.HasKey(playerPrefsKeyToggle0)) {
                SetKey(playerPrefsKeyToggle0, true);
            }
            toggle0.isOn = CheckKey(playerPrefsKeyToggle0);
            toggle0.onValueChanged.AddListener(OnToggle0);

            if (!PlayerPrefs.HasKey(playerPrefsKeyToggle1)) {
                SetKey(playerPrefsKeyToggle1, true);
            }
            toggle1.isOn = CheckKey(playerPrefsKeyToggle1);
            toggle1.onValueChanged.AddListener(OnToggle1);

			// ShowSettings sets this flag before activating the object. If that activation is what
			// runs Awake, the consent check is skipped and the settings panel stays up.
			if (!isShowingSettings) {
				if (ignorePlayerPrefs) {
					Log.Application(string.Format("ignorePlayerPrefs={0}", ignorePlayerPrefs));
					ShowConscent();
				} else {
					// When consent was given in an earlier session, the popup is never shown.
					// Accepting again closes it and goes straight to the next scene.
					if (CheckKey(playerPrefsKeyConscent)) {
						OnAcceptConscentBtn();
					} else {
						ShowConscent();
					}
				}
			}
        }

        private void OnToggle1(bool isOn) {
            SetKey(playerPrefsKeyToggle1, isOn);
        }

        private void OnToggle0(bool isOn) {
            SetKey(playerPrefsKeyToggle0, isOn);
        }

        public void ShowSettings() {
            Log.Application("GDPRPopup ShowSettings");

			isShowingSettings = true;
			
            this.SetGOActiveTrue();
			conscent.SetGOActiveFalse();
			settings.SetGOActiveTrue();
        }

        public void ShowConscent() {
            Log.Application("GDPRPopup ShowConscent");

			isShowingSettings = false;

			this.SetGOActiveTrue();
			conscent.SetGOActiveTrue();
			settings.SetGOActiveFalse();
        }

        private void OnSaveSettingsBtn() {
            Log.Application("GDPRPopup OnSaveSettingsBtn");

            // Saving settings before consent was ever accepted returns to the consent panel rather
            // than dismissing the popup.
            if (!CheckKey(playerPrefsKeyConscent)) {
                ShowConscent();
            } else {
                Close();
            }
        }

        private void OnAcceptConscentBtn() {
            Log.Application("GDPRPopup OnAcceptConscentBtn");

            // Close returns at once when the popup is already inactive, as in the automatic accept
            // from Awake. After that, consent is still stored and the scene still loads.
            Close();

            SetKey(playerPrefsKeyConscent, true);

            if (nextSceneAfterConcentAccepted.NotIsNullOrEmpty()) {
                SceneManager.LoadSceneAsync(nextSceneAfterConcentAccepted);
            } else {
                Log.Warning("OnAcceptConscentBtn nextSceneAfterConcentAccepted=null");
            }
        }

        [Button]
        private void DeletePlayerPrefsKeys() {
            Log.Application("GDPRPopup DeletePlayerPrefsKeys");
            PlayerPrefs.DeleteKey(playerPrefsKeyConscent);
            PlayerPrefs.DeleteKey(playerPrefsKeyToggle0);
            PlayerPrefs.DeleteKey(playerPrefsKeyToggle1);
        }

        private bool CheckKey(string key) {
            // Only a stored 1 counts as true. A missing key or any other value is false.
            return(PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1);
        }

        private void SetKey(string key, bool value) {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public void Close() {
            if (!this.IsShown) {
                return;
            }
            Log.Application("GDPRPopup Close");

            settings.SetGOActiveFalse();
            conscent.SetGOActiveFalse();

			this.SetGOActiveFalse();
			isShowingSettings = false;
        }

		private void Update() {
            // If other code hides both panels, the popup hides itself as well, which also stops
            // this Update from running.
            if (!conscent.GOIsActiveSelf() && !settings.GOIsActiveSelf()) {
				Close();
			}
		}
    }
}
