/*
 * Integer key plus free-form content. Merging copies the old content only when this object's
 * content is null or empty; Key is never merged.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class EmbeddedValue : IReqIfMerge<EmbeddedValue>
    {
        public int Key { get; set; }
        public string OtherContent { get; set; }

        public void Merge(EmbeddedValue oldData)
        {
            if (oldData == null) return;
            if (string.IsNullOrEmpty(OtherContent))
            {
                OtherContent = oldData.OtherContent;
            }
        }
    }
}
