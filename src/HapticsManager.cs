/*
 * Plays haptic feedback unless the player disabled it. The game's Type is cast to
 * iOSHapticFeedback.iOSFeedbackType, then mapped to a number passed to Vibration.Vibrate.
 */
using UnityEngine;

public class HapticsManager {
   
    public enum Type {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None,
    }
    
    public static void Shake(Type type) {
        if (!ProgressManager.GetHapticsDisabledSetting()) {
            Vibration.Vibrate(AndroidFeedback(GetIosType(type)));
        }
    }
    
    private static iOSHapticFeedback.iOSFeedbackType GetIosType(Type type) {
        // The cast relies on both enums sharing the same underlying values in the same order.
        return (iOSHapticFeedback.iOSFeedbackType)type;
    }

    private static long AndroidFeedback(iOSHapticFeedback.iOSFeedbackType feedbackType)
        {
            // Local and false, so the Debug.Log lines below only run if it is changed here.
            bool log = false;

            switch (feedbackType)
            {
                case iOSHapticFeedback.iOSFeedbackType.ImpactLight:
                {
                    if (log) Debug.Log("Haptic~ ImpactLight");
                    return 4;
                }

                case iOSHapticFeedback.iOSFeedbackType.ImpactMedium:
                {
                    if (log) Debug.Log("Haptic~ ImpactMedium");
                    return 8;
                }

                case iOSHapticFeedback.iOSFeedbackType.ImpactHeavy:
                {
                    if (log) Debug.Log("Haptic~ ImpactHeavy");
                    return 12;
                }
            
                case iOSHapticFeedback.iOSFeedbackType.Success:
                {
                    if (log) Debug.Log("Haptic~ Success");
                    return 16;
                }

                case iOSHapticFeedback.iOSFeedbackType.Warning:
                {
                    if (log) Debug.Log("Haptic~ Warning");
                    return 16;
                }

                case iOSHapticFeedback.iOSFeedbackType.Failure:
                {
                    if (log) Debug.Log("Haptic~ Failure");
                    return 16;
                }

                case iOSHapticFeedback.iOSFeedbackType.SelectionChange:
                {
                    if (log) Debug.Log("Haptic~ SelectionChange");
                    return 2;
                }
            }

            // Types without a case, such as None, map to 0.
            return 0;
        }
    
    // This code should never be accessed in a build it is just to
    // prevent code shaking from removing Unity's default Handheld Android Library Code
    public static void NeverCalled() {
        Handheld.Vibrate();
    }
}
