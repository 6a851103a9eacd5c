using UnityEngine;

// Shows the field greyed out in the Inspector; no effect at runtime.
public class ReadOnlyAttribute : PropertyAttribute
{
}
