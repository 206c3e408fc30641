/*
 * Holds the player's lasting progress: currency, levels, equipped and owned shop item ids,
 * purchase and music flags, tutorial flags and achievements. Reactive fields let other code
 * subscribe to their changes. An empty equipped id means nothing is worn, which is how
 * ShopItemModel clears it.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Game
{
    /// <summary>
    /// The saved player data, written by JsonUtility (reactive properties through their value field).
    /// </summary>
    [Serializable]
    public class Save
    {
        public ReactiveProperty<int> currency = new ReactiveProperty<int>();
        public ReactiveProperty<int> level = new ReactiveProperty<int>();
        public ReactiveProperty<int> bestLevel = new ReactiveProperty<int>();
        public ReactiveProperty<string> equippedShopItemId = new ReactiveProperty<string>("");
        public ReactiveProperty<bool> noads = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> vip = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> musicOn = new ReactiveProperty<bool>(true);
        public int playrunNum;
        public bool tutorialComplete;
        public bool shopTutorComplete;
        public List<string> ownedShopItemIds = new List<string>();
        public List<LanvinorAchievementModel> achievements = new List<LanvinorAchievementModel>();

        /// <summary>
        /// Returns null when no achievement has that id; with duplicate ids, the first in list
        /// order wins.
        /// </summary>
        public LanvinorAchievementModel GetAchById(string id) => achievements.Find(i => i.id == id);
    }
}
