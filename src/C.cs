using System.Linq;
using Lanvinor;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The core: holds the save and screen managers, starts the game and turns Escape into an event.
    /// </summary>
    [DisallowMultipleComponent]
    public class C : LanvinorSingletonMonoBehaviour<C>
    {
        [FindObjectOfType] public SaveManager saveM;
        [FindObjectOfType] public ScreenManager screenM;

        public void SetTimeScaleWithPhys(float s)
        {
            Time.timeScale = s;
            Time.fixedDeltaTime = 0.02f * s;
        }

        private void Start()
        {
            foreach (var m in FindObjectsOfType<MonoBehaviour>().OfType<ILanvinorManager>())
                m.Init();
            saveM.Load();
            screenM.GoTo(ScreenID.MainMenu, true);
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
                this.AddEvent<EscapeKeyUpOrBackBtnClickEvent>();
        }
    }
}
