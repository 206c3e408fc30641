/*
 * Names a table side, with None for neither side.
 */
namespace Game
{
    public enum TableSide
    {
        None,
        L,
        R
    }
}
