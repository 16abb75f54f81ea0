/*
 * True for development builds and in the editor, through Debug.isDebugBuild.
 */
using UnityEngine;

namespace SYROTO
{
    public class GDebug
    {
        public static bool IsDebug => Debug.isDebugBuild;
    }
}
