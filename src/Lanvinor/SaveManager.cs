using Sirenix.OdinInspector;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// Keeps the save as JSON in PlayerPrefs under the save type's name: Load reads it, quitting writes it.
    /// </summary>
    public class SaveManager<TM, TSave> : LanvinorManager<TM> where TM : SerializedMonoBehaviour where TSave : new()
    {
        public TSave save = new TSave();

        static string Key => typeof(TSave).Name;

        public void Load()
        {
            if (PlayerPrefs.HasKey(Key))
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(Key), save);
            this.AddEvent(new SaveAppliedEvent());
        }

        void OnApplicationQuit()
        {
            PlayerPrefs.SetString(Key, JsonUtility.ToJson(save));
            PlayerPrefs.Save();
        }
    }
}
