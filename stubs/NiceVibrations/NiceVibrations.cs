// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): haptics are logged, the device does not vibrate.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        LightImpact,
        MediumImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false)
        {
            Debug.Log("Haptic " + type);
        }
    }
}
