using UnityEngine;

// Draws an Inspector button on a bool field that calls the named method.
public class InspectorButtonAttribute : PropertyAttribute
{
    public readonly string methodName;

    public InspectorButtonAttribute(string methodName)
    {
        this.methodName = methodName;
    }
}
