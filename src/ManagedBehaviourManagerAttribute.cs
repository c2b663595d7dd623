/*
 * Attribute for classes only that stores one manager name string, which can be read back through
 * reflection.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ManagedBehaviourManagerAttribute : Attribute
{
    public readonly string managerName;
    public ManagedBehaviourManagerAttribute(string managerName)
    {
        this.managerName = managerName;
    }
}
