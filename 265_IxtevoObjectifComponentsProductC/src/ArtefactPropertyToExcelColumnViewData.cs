/*
 * Pairs one artefact property with a spreadsheet column header and holds its value mappings. All
 * members are DataMembers, so they are serialized under the class's contract namespace.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ArtefactPropertyToExcelColumnViewData : ViewData
    {
        [DataMember]
        public string ArtefactPropertyName { get; set; }

        [DataMember]
        public string ArtefactDisplayName { get; set; }

        [DataMember]
        public string ColumnHeader { get; set; }

        [DataMember]
        public bool ValidateValueMapping { get; set; }

        /// <summary>
        /// Child view collection of property-value to spreadsheet-value pairs. It is null until a
        /// caller assigns it.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<PropertyValueToExcelValueMappingViewData> ExistingValueMappings { get; set; }
    }
}
