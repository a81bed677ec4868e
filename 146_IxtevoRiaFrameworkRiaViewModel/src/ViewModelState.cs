/*
 * States a view model can be in, numbered 0 to 7; a default enum value is 0, which is
 * UnInitialized.
 */
namespace Ixtevo.RiaFramework.RiaViewModel
{
    public enum ViewModelState : int
    {
        UnInitialized = 0,

        Synchronized = 1,

        OutOfSync = 2,

        Deleted = 3,

        ContractDataLoading = 4,

        Added = 5,

        Locked = 6,

        ReadOnly = 7,
    }
}
