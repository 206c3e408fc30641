/*
 * Extends Lanvinor.ScreenID with static screen names for the main menu, gameplay and three popups.
 * Each string equals its field name.
 */
using Sirenix.Utilities;

namespace Game
{
    public class ScreenID : Lanvinor.ScreenID
    {
        public static string MainMenu = "MainMenu";
        public static string Gameplay = "Gameplay";
        public static string ShopPopup = "ShopPopup";
        public static string SecondChancePopup = "SecondChancePopup";
        public static string SettingsPopup = "SettingsPopup";
    }
}
