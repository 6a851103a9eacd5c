/*
 * Shifts a RectTransform sideways once, at Start. Notched devices take precedence over rounded
 * ones, and a zero adjust skips its case. The shift relies on the detector's static instance
 * having been set in Awake.
 */
using UnityEngine;

public class ScreenShapeAdjust : MonoBehaviour
{
    public float RoundedCornerAdjust;
    public float NotchAdjust;
    public RectTransform rt;
    int count = 0;
    bool done = false;
    public void Start(){
        if (!done)
        {
            done = true;
            // Example: a device in both lists with NotchAdjust 0 and RoundedCornerAdjust 12 is
            // shifted by 12.
            if (BelvevikRoundedCorners.instance.hasNotch() && NotchAdjust != 0)
            {
                rt.anchoredPosition = new Vector3(rt.anchoredPosition.x + NotchAdjust, rt.anchoredPosition.y);
            }
            else if (BelvevikRoundedCorners.instance.isRounded() && RoundedCornerAdjust != 0)
            {
                rt.anchoredPosition = new Vector3(rt.anchoredPosition.x + RoundedCornerAdjust, rt.anchoredPosition.y);
            }
        }
    }
}
