// Stand-in for the iOSHapticFeedback plugin: only its feedback types, in the order HapticsManager.Type casts to.
public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None }
}
