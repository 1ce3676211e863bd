/*
 * Field attribute listing the types a reference may point to.
 */
using UnityEngine;
using System;

public class ReferenceTypeAttribute : PropertyAttribute
{
    private Type[] types;

    public ReferenceTypeAttribute(params Type[] inTypes)
    {
        this.types = inTypes;
    }

    public ReferenceTypeAttribute(Type type)
    {
        this.types = new Type[] { type };
    }

    public bool Match(Type type)
    {
        // True when type equals a listed type or derives from one; an interface matches only
        // itself.
        return Array.Find(types, x => x == type || type.IsSubclassOf(x)) != null;
    }
}
