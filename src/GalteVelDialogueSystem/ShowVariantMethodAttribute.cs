/*
 * Empty marker attribute with no data or behavior of its own.
 */
using System;

namespace GalteVelDialogueSystem
{
    public class ShowVariantMethodAttribute : Attribute
    { 
    }
}
