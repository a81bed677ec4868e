/*
 * Describes how one PowerPoint bookmark maps to a property of a context element, as a data
 * contract. It holds the bookmark, the property and its parameter, plus the context element's
 * identity, type and navigation path.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class PowerPointBookmarkMappingViewData : ViewData
    {
        [DataMember]
        public string BookmarkName 
        { get; set; }

        /// <summary>
        /// These kinds are plain longs rather than enum types, so any number passes here and its
        /// meaning is set by the code that reads it.
        /// </summary>
        [DataMember]
        public long BookmarkKind
        { get; set; }

        [DataMember]
        public string PropertyName 
        { get; set; }

        [DataMember]
        public long PropertyKind
        { get; set; }

        [DataMember]
        public long PropertyTypeKind
        { get; set; }

        [DataMember]
        public string CalculatedPropertyFullTypeName
        { get; set; }

        [DataMember]
        public string Parameter 
        { get; set; }

        [DataMember]
        public string ContextElementName
        { get; set; }

        [DataMember]
        public string ContextElementStereoTypeName
        { get; set; }

        [DataMember]
        public EntityId ContextElementId
        { get; set; }

        [DataMember]
        public EntityId ContextElementStereoTypeId
        { get; set; }

        /// <summary>
        /// Uses the same item type as the nested path in
        /// PowerPointBookmarkMappingContextNavigationPathViewData, so a mapping's path can be a
        /// tree of steps.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData> ContextNavigationPath 
        { get; set; }

        [DataMember]
        public string ContextElementTypeFullName 
        { get; set; }

        [DataMember]
        public string PropertyLocalizationKey
        { get; set; }
    }
}
