/*
 * Describes a stereotype available for mapping as a tree. Each node holds its sub-stereotypes of
 * the same type and the property types it offers, both as child view collections.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AvailableStereoTypeViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string Name { get; set; }

        /// <summary>
        /// This is recursive: each entry is itself an AvailableStereoTypeViewData, so the hierarchy
        /// nests as deep as the sender builds it.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableStereoTypeViewData> SubStereoTypes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailablePropertyTypeViewData> PropertyTypes { get; set; }

        [DataMember] public bool IsEmptyValue { get; set; }

        #endregion Properties
    }
}
