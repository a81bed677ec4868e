/*
 * Kinds of element access, Opened = 0 and Created = 1, used for element access history entries.
 */
namespace Ixtevo.RiaFramework.RiaViewModel
{
    public enum TypeOfElementAccess : int
    {
        Opened = 0,
        
        Created = 1,
    }
}
