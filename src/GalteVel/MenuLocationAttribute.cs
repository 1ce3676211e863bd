/*
 * Class attribute holding one read-only path string, written as slash-separated segments such as
 * "Math/Add" by the actions that use it.
 */
using System;

namespace GalteVel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MenuLocationAttribute : Attribute
    {
        private readonly string location;
        public string Location
        {
            get { return location; }
        }

        public MenuLocationAttribute(string inLocation)
        {
            location = inLocation;
        }
    }
}
