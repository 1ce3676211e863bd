/*
 * Holds one reflected parameter. MethodDescriptor creates one for each parameter of its method,
 * and the parameter is exposed only through Info.
 */
namespace GalteVelReflectionUtility
{
    public class ParameterDescriptor
    {
        private readonly System.Reflection.ParameterInfo info;
        public System.Reflection.ParameterInfo Info
        {
            get
            {
                return this.info;
            }
        }

        internal ParameterDescriptor(System.Reflection.ParameterInfo inInfo)
        {
            info = inInfo;
        }
    }
}
