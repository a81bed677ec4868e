/*
 * Data contract that pairs a parent ViewData with a list of child ViewData objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class ViewDataComposition
    {
        [DataMember]
        public ViewData ParentViewData { get; set; }

        [DataMember]
        public List<ViewData> ChildViewDatas { get; set; }

        /// <summary>
        /// Only the parent is set; ChildViewDatas stays null until assigned.
        /// </summary>
        public ViewDataComposition(ViewData parentViewData)
        {
            ParentViewData = parentViewData;
        }
    }
}
