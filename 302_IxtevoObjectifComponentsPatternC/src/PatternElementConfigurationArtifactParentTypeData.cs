/*
 * Serializable view data grouping root stereotypes under one parent type name;
 * PatternElementConfigurationViewData holds a collection of these as ArtifactAvailableParentTypes.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternElementConfigurationArtifactParentTypeData : ViewData {

        /// <summary>
        /// Null until assigned, because nothing here creates the collection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PatternElementConfigurationArtifactParentRootStereoTypeData> ArtifactParentRootStereoTypes { get; set; }

        [DataMember]
        public String ParentType { get; set; }

    }
}
