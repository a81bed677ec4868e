/*
 * Describes one step of a context navigation path as a data contract. It names the navigation
 * property, the type reached, the stereotype and the localization key.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class PowerPointBookmarkMappingContextNavigationPathViewData : ViewData
    {
        [DataMember]
        public string NavigationProperty
        { get; set; }

        [DataMember]	
        public string EntityOrWrapperTypeFullName 
        { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName 
        { get; set; }

        [DataMember]
        public string ContextStereoTypeName 
        { get; set; }

        [DataMember]
        public string LocalizationKey 
        { get; set; }

        /// <summary>
        /// The items are of this same type, so steps can nest to any depth.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData> ContextNavigationPath { get; set; }
    }
}
