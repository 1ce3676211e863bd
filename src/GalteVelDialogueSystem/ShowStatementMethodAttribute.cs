/*
 * Empty marker attribute, allowed only on methods, carrying no data.
 */
using System;

namespace GalteVelDialogueSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ShowStatementMethodAttribute : Attribute
    { 
    }
}
