using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// This class holds information about the hierarchical entity id and type.
    /// </summary>
    public class VariantEntityInformation
    {
        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        /// <value>The entity.</value>
        public object Entity { get; set; }

        /// <summary>
        /// Gets or sets the hierarchical entity id of the Entity.
        /// </summary>
        /// <value>是层次实体ID</value>
        public string HierarchicalEntityId { get; set; }

        /// <summary>
        /// Gets or sets the hierarchical type id of the Entity.
        /// </summary>
        /// <value>是层次类型ID</value>
        public string HierarchicalEntityTypeId { get; set; }

        /// <summary>
        /// Gets or sets the hierarchical owner id of the Entity.
        /// - It is used to find variant parents of BinaryDataForm, IconFile and InheritanceRelationshipConnectors
        /// </summary>
        public string HierarchicalOwnerId { get; set; }
    }
}
