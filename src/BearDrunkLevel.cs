/*
 * Three drunkenness levels, ordered from sober to very drunk.
 */
namespace Game
{
    public enum BearDrunkLevel
    {
        Sober,
        Drunk,
        VeryDrunk
    }
}
