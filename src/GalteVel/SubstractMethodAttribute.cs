/*
 * Method marker that SubstractAction passes to DoAction to choose the operation.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SubstractMethodAttribute : Attribute
    {
    }
}
