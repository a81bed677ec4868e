/*
 * Holds a shared numeric sentinel; the class defaults to internal access.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    static class CONST
    {
        internal const long UNDEFINED_NUMBER_VALUE = -1;
    }
}
