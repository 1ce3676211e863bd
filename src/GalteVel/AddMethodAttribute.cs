/*
 * Method marker that AddAction passes to DoAction to choose the operation.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AddMethodAttribute : Attribute
    {
    }
}
