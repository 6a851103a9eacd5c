using System;

// Script execution order (lower first, default 0); the engine reads `order` by reflection.
[AttributeUsage(AttributeTargets.Class)]
public class ScriptOrderAttribute : Attribute
{
    public readonly int order;

    public ScriptOrderAttribute(int order)
    {
        this.order = order;
    }
}
