/*
 * Wraps a child view collection of SourceFileInfoViewData so that a list of source file
 * descriptions travels as one view data object.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SourceFileInfoListViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollectionAttribute]
        public ViewDataCollection<SourceFileInfoViewData> SourceFileInfoViews { get; set; }
    }
}
