/*
 * Holds the data for merging from a template: a short name and a name, a nested project template
 * view, and the source template's name, revision description and revision time.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class MergeFromTemplateDialogData : ViewData
    {
        #region Properties

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Marked as a single child view, unlike the collection attributes that other contracts use
        /// for lists.
        /// </summary>
        [DataMember, ViewDataChildView]
        public ProjectTemplateViewData ProjectTemplate { get; set; }

        [DataMember]
        public string SourceTemplateName { get; set; }

        [DataMember]
        public string SourceTemplateRevisionDescription { get; set; }

        [DataMember]
        public DateTime SourceTemplateRevisionDateTime { get; set; }

        #endregion Properties
    }
}
