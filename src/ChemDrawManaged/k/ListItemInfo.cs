/*
 * Wraps one unmanaged cceMonomerTemplate pointer in a managed class.
 */
using System.Runtime.CompilerServices;
namespace ChemDrawManaged.k{
    internal class ListItemInfo
    {
        public unsafe cceMonomerTemplate* monomer;
    }
    }
