/*
 * Method marker that DivideAction passes to DoAction to choose the operation.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class DivideMethodAttribute : Attribute
    {
    }
}
