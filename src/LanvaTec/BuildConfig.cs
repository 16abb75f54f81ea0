/*
 * Serializable per-platform build settings: the iOS signing identity with the permission-prompt
 * texts, and the Android keystore and key-alias credentials with two switches for the build
 * output.
 */
namespace LanvaTec
{
    [System.Serializable]
    public struct iOSConfig
    {
        public string provisioningName;
        public string teamId;
        public string descUserTrackingUsage;
        public string descCameraUsage;
        public string descLocationUsage;
        public string descMicrophone;
        public string descPhotoLibraryUsage;
    }

    [System.Serializable]
    public struct AndroidConfig
    {
        public string keystoreName;
        public string keystorePass;
        public string keyaliasName;
        public string keyaliasPass;
        public bool exportProject;
        public bool buildAAB;
    }
}
