/*
 * Wraps a child view collection of SyntaxTreeViewData entries so several syntax trees travel
 * together as one view data object.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SyntaxTreeListViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollectionAttribute]
        public ViewDataCollection<SyntaxTreeViewData> SyntaxTreeViews { get; set; }
    }
}
