/*
 * Reports whether the device model appears in the rounded-corner list or the notch list, each a
 * text asset with one model per line. Lines are matched case-insensitively, and each answer is
 * computed on the first call and then cached.
 */
using UnityEngine;

public class BelvevikRoundedCorners : MonoBehaviour
{
    public TextAsset roundedPhoneList;
    public TextAsset notchPhoneList;
    public static BelvevikRoundedCorners instance;
    bool roundedWasSet = false;
    bool roundedValue = false;
    bool notchWasSet = false;
    bool notchValue = false;

    void Awake(){

        instance = this;

    }

    public bool isRounded()
    {
        if (!roundedWasSet)
        {
            // Example: model ABC-1 matches the line abc-1. The scan keeps going after a match, but
            // it only ever sets the value to true.
            string[] list = roundedPhoneList.text.Split('\n');
            foreach (string  p in list)
            {
                if (p.ToLower() == SystemInfo.deviceModel.ToLower()) { roundedValue = true; }
            }
        }
        roundedWasSet = true;
        return roundedValue;
    }
    public bool hasNotch()
    {
        if (!notchWasSet)
        {
            string[] list = notchPhoneList.text.Split('\n');
            foreach (string p in list)
            {
                if (p.ToLower() == SystemInfo.deviceModel.ToLower()) { notchValue = true; }
            }
        }
        notchWasSet = true;
        return notchValue;
    }

}
