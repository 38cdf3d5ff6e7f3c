/*
 * Defines a public class with no fields or behavior.
 */
namespace ChemDrawAddInAPI
{
    public class ChemDrawBase
    {
        /// <summary>
        /// Constructing an instance runs no code beyond the object constructor.
        /// </summary>
        public ChemDrawBase()
        {
            
        }
    }
}
