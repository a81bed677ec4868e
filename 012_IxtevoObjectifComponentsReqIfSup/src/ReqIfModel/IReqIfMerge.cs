/*
 * Declares a generic interface whose only method, Merge, takes an older value of T.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public interface IReqIfMerge<T>
    {
        void Merge(T oldData);
    }
}
