/*
 * On Android, when the running app identifier differs from the expected one, Start waits for
 * Flurry to start, reports the identifier, and quits. On a match or on any other platform, it does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Belvevik;
using UnityEngine;

namespace Belvevik
{

public class PackageIdVerification : MonoBehaviour
{
    string expectedPackageId = "com.zalmevel.smoof.trip";
    IEnumerator Start()
    {
        if (Application.identifier != expectedPackageId && Application.platform == RuntimePlatform.Android)
        {
            yield return new WaitUntil(() => {
                return AnalyticsManager.i.IsInitialized;
            });

            AnalyticsManager.i.PackageNameCheckFailed(Application.identifier);

            Application.Quit();
        }
    }
}
}
