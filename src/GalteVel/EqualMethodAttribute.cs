/*
 * Empty attribute that can be applied to methods only; holds no data.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EqualMethodAttribute : Attribute
    {
    }
}
