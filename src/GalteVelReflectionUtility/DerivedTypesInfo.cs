namespace GalteVelReflectionUtility
{
    /// <summary>
    /// Derived-type data of a TypeDescriptor; holds the descriptor it belongs to.
    /// </summary>
    public class DerivedTypesInfo
    {
        private readonly TypeDescriptor typeDescriptor;

        public DerivedTypesInfo(TypeDescriptor inDescriptor)
        {
            typeDescriptor = inDescriptor;
        }
    }
}
