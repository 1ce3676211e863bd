/*
 * Empty field attribute, applied here to the target fields of SetActive and SetObjectActive.
 */
using System;

namespace GalteVel
{

    [AttributeUsage(AttributeTargets.Field)]
    public class Reference : Attribute
    {
    }
}
