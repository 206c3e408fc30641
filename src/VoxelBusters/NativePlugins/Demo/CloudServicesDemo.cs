/*
 * Empty demo class that only derives from NPDisabledFeatureDemo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins.Demo
{
    public class CloudServicesDemo : NPDisabledFeatureDemo
    {
    }
}
