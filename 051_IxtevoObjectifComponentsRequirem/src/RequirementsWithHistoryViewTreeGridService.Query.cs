/*
 * Builds the table metadata that tree queries use to read packages. The same table can be read
 * either as current rows or as revision rows. GetQueryTable_IPackage describes the IPackage table
 * and chains GetQueryTable_IElement beneath it as its base table, with the same revision flag at
 * both levels. The two private factories create the built-in string StereoTypeHierarchy property
 * and the built-in WorkloadUnit property that CreateProperty hands out.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    public partial class RequirementsWithHistoryViewTreeGridService
    {
		public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
		{
			// The physical table is "IPackageRevision" or "IPackage", depending on the flag. The
			// second argument stays "IPackage" in both cases.
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                // Revision rows carry their own row id, the id of the package they belong to, and
                // a revision point column, so the three fields differ.
                queryTable.TableIdentifierField = "IPackageRevisionID";
                queryTable.EntityIdentifierField = "IPackageID";
                queryTable.RevisionPointIdentifierField = "IPackageRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // A current row is the entity itself, so the table id and the entity id are the
                // same column.
                queryTable.TableIdentifierField = "IPackageID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

            // The base table alias is derived by suffixing, so "src" becomes "src_IElement".
            // Passing the same getRevisionTable keeps both levels on current tables or both on
            // revision tables.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
		}
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // As with IPackage, only the physical table name depends on the flag.
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // RevisionKindField and DeletedRevisionStubField are set only on this
                // element-level revision table, not on the IPackage revision table.
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.VersionField = "Version";
            }
            else
            {
                queryTable.TableIdentifierField = "IElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.VersionField = "Version";
            }

            // The hierarchy path and version fields are set for both variants, since only the
            // identifier and type fields differ by revision mode.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";

            // Marks the element level as the owner of user-defined properties, which are keyed by
            // the StereoTypeID column.
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }

        /// <summary>
        /// Returns a string-typed property named after the view attribute, with the built-in name
        /// "StereoTypeHierarchy". CreateProperty calls it only for an attribute with that exact
        /// name.
        /// </summary>
        private TreeQueryCustomProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof (string),
                viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            return property;
        }

		/// <summary>
		/// Same pattern as the stereotype factory, but typed as the WorkloadUnit enum and marked
		/// with the built-in name "WorkloadUnit".
		/// </summary>
		private TreeQueryCustomProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof (WorkloadUnit),
				viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "WorkloadUnit";
			property.IsBuiltInProperty = true;
			return property;
		}
    }
}
