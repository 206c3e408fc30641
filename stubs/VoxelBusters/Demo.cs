// Stand-in for the native plugin's demo support types, so the two first-commit demo files compile.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView
    {
    }
}
