/*
 * Empty attribute that can be applied to fields only; holds no data.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideNameAttribute : Attribute
    {
    }
}
