/*
 * Data contract holding a view data's version, whether its lazy children are loaded, and its
 * parent's ViewDataId; ToString renders all three for diagnostics.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class ViewDataState
    {
        public ViewDataState(long version, bool areLazyChildrenLoaded, ViewDataId parentViewDataId)
        {
            // A null parent is accepted, and only a non-null parent whose IsValid is false is
            // rejected; the public setters bypass this check.
            if ((parentViewDataId != null) && (!parentViewDataId.IsValid))
                throw new ArgumentException("parentViewDataId is not valid.");

            Version = version;
            AreLazyChildrenLoaded = areLazyChildrenLoaded;
            ParentViewDataId = parentViewDataId;
        }

        [DataMember]
        public long Version { get; set; }

        [DataMember]
        public bool AreLazyChildrenLoaded { get; set; }

        [DataMember]
        public ViewDataId ParentViewDataId { get; set; }

        public override string ToString()
        {
            // Prints a null parent as the literal text null instead of an empty string.
            return String.Format("Version = {0}, LazyChildrenLoaded = {1}, ParentViewDataId = {2}",
                                 Version.ToString(),
                                 AreLazyChildrenLoaded.ToString(),
                                 (ParentViewDataId == null ? "null" : ParentViewDataId.ToString()));
        }
    }
}
