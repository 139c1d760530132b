/*
 * Bridges to a native isFBInstalled function linked into the app binary and returns its integer
 * result unchanged.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

class CheckInstalledApps {

    [DllImport ("__Internal")]
    private static extern int isFBInstalled ();
    public static int FBAppInstalled(){

        // Yes, is installed -   1
        // Nope, not installed - 0

        return isFBInstalled();
    }
}
