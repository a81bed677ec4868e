/*
 * Describes one value property row as strings and entity ids: the property's id, name and default
 * value, its block value type's id and name, and an initial value.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class InitialValuesDialogInitialValuePropertyViewData : ViewData
    {
        #region Managed

        /// <summary>
        /// This is stored separately from ValuePropertyDefaultValue, so both can be present at once
        /// and hold different text.
        /// </summary>
        [DataMember]
        public String InitialValue { get; set; }

        [DataMember]
        public String ValuePropertyDefaultValue { get; set; }

        [DataMember]
        public String BlockValueTypeName { get; set; }

        [DataMember]
        public String ValuePropertyName { get; set; }

        [DataMember]
        public EntityId ValuePropertyId { get; set; }

        [DataMember]
        public EntityId BlockValueTypeId { get; set; }
        #endregion
    }
}
