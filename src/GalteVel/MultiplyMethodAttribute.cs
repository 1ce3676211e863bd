/*
 * Method marker that MultiplyAction passes to DoAction to choose the operation.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MultiplyMethodAttribute : Attribute
    {
    }
}
