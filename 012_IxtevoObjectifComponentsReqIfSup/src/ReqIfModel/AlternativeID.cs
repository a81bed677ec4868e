/*
 * Holds an alternative identifier. During a merge it takes the old identifier only when its own is
 * null or empty. A null old object changes nothing.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AlternativeID : IReqIfMerge<AlternativeID>
    {
        public string Identifier {get; set;}
        public void Merge(AlternativeID oldData)
        {
            if (oldData == null) { return; }
            if (string.IsNullOrEmpty(Identifier))
            {
                Identifier = oldData.Identifier;
            }
        }
    }
}
