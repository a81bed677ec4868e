/*
 * Carries the data for an Active Directory import settings dialog as a serializable contract. A
 * settings object holds a collection of mapping entries, and each entry pairs a directory property
 * name with a user property name and a localization key for that user property.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ActiveDirectoryImportSettingsDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Marked both as a DataMember and as a child view collection, so each mapping entry is
        /// serialized as part of its parent.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ActiveDirectoryImportPropertyMappingViewData> PropertyMappings { get; set; }

        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ActiveDirectoryImportPropertyMappingViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string ActiveDirectoryPropertyName { get; set; }

        [DataMember]
        public string UserPropertyName { get; set; }

        [DataMember]
        public string UserPropertyNameLocalizationKey { get; set; }

        #endregion Properties
    }
}
