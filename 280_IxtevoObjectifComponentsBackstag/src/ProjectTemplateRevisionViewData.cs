/*
 * Describes one project template revision as a serializable object. It holds a name, a stereotype
 * hierarchy, configuration and start date flags and values, and a revision time and description.
 * It also holds placeholder and property placeholder collections declared with lazy collection
 * types.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectTemplateRevisionViewData : ViewData
    {
        #region Properties
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Uses LazyViewDataCollection with its matching attribute; these are the only lazy
        /// collections among these contracts.
        /// </summary>
        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPlaceholderViewData> Placeholders { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public bool HasConfiguration { get; set; }

        [DataMember]
        public bool RequestStartDate { get; set; }

        /// <summary>
        /// Non-nullable even when RequestStartDate is false, so it always holds some DateTime.
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime RevisionDateTime { get; set; }

        [DataMember]
        public string RevisionDescription { get; set; }

        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPropertyViewData> PropertyPlaceholders { get; set; }

        #endregion Properties
    }
}
