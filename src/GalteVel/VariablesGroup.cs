/*
 * A group that accepts any variable type as well as the nested groups allowed by Group.
 */
using System;

namespace GalteVel
{
    [MenuLocation("Variables group")]
    public class VariablesGroup : Group
    {
        public override bool CanBeAdded(Type type)
        {
            return base.CanBeAdded(type) || type.IsSubclassOf(typeof (Variable));
        }
    }
}
