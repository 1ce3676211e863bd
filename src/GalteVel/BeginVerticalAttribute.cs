/*
 * Empty attribute that can be applied to fields and classes; holds no data.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class BeginVerticalAttribute : Attribute
    {
    }
}
