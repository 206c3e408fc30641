/*
 * Binds Lanvinor.ScreenManager to this class and the game's ScreenID.
 */
using Lanvinor;

namespace Game
{
    public class ScreenManager : Lanvinor.ScreenManager<ScreenManager, ScreenID>
    {
    }
}
