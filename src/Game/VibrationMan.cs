/*
 * Passes haptic requests straight to NiceVibrations' MMVibrationManager, through a GSingleton-held
 * instance.
 */
using MoreMountains.NiceVibrations;
using SYROTO;

namespace Game
{
    public class VibrationMan : GSingleton<VibrationMan>
    {
        public void Haptic(HapticTypes type, bool defaultToRegularVibrate = false)
        {
            MMVibrationManager.Haptic(type, defaultToRegularVibrate);
        }
    }
}
