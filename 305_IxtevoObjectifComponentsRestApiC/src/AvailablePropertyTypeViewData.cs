/*
 * Describes one property type that can be chosen as a mapping target, and nests its selectable
 * values as a child collection of AvailablePropertyTypeValueViewData. Every member here is a data
 * contract member, so renaming one changes its serialized name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class AvailablePropertyTypeViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailablePropertyTypeValueViewData> PropertyTypeValues { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string LocalizationKey { get; set; }

        [DataMember] public bool IsBuiltIn { get; set; }

        [DataMember] public PropertyTypeKind PropertyTypeKind { get; set; }

        [DataMember] public bool IsEmptyValue { get; set; }

        [DataMember] public string DefaultMappedArtifactPropertyKey { get; set; }
        [DataMember] public bool IsState { get; set; }
        /// <summary>
        /// Lists the PropertyTypeKind values offered besides PropertyTypeKind itself. As a plain
        /// List it has no child view collection attribute, unlike PropertyTypeValues.
        /// </summary>
        [DataMember] public List<PropertyTypeKind> AdditionalAvailablePropertyTypeKinds { get; set; }
        [DataMember] public bool IsReadOnly { get; set; }

        #endregion Properties
    }
}
