/*
 * Describes one table in a tree query: its name, the alias that prefixes its result columns, the
 * entity it maps, and an optional BaseTable link that forms an inheritance chain. Special fields
 * such as version, entity type name, stereotype, current state, hierarchy path, revision kind and
 * deleted revision stub are found by walking that chain to the first table that declares them.
 * Their aliases join that table's alias with the field name or a fixed suffix. CreateEntityId
 * reads a query result row through those aliases to build an EntityId, then sets its context and
 * access kind through the context and access scope services. Clone copies a table and its whole
 * base chain under new aliases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData
{
	public class TreeQueryTable
	{
        #region Fields

        /// <summary>
        /// These backing fields hold only what this table declares; the public properties of the
        /// same names fall back to the BaseTable chain when the field here is blank.
        /// </summary>
        private string _versionField;
		private string _entityTypeNameField;
		private string _currentStateIdField;
		private string _stereoTypeIdField;
		private string _hierarchyIdPathField;
		private string _revisionKindField;
		private string _deletedRevisionStubField;
		private string _elementUserdefinedPropertiesOwnerStereotypeIdentifierField;

        #endregion

		public string TableAlias { get; private set; }
		public string TableName { get; private set; }

		public string EntityTypeId { get; set; }
		public string EntitySuperTypeId { get; set; }

		public string EntitySubTypeName { get; set; }
		public string EntitySubTypeNameField { get; set; }

		/// <summary>
		/// Parent in the inheritance chain; the fallback properties recurse along it with no cycle
		/// check, so the chain must end in a table whose BaseTable is null.
		/// </summary>
		public TreeQueryTable BaseTable { get; set; }

        public bool IsRevisionTable
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the fields above, this one is never looked up through BaseTable.
        /// </summary>
        public string RevisionPointIdentifierField { get; set; }
		
		public string EntityName { get; private set; }
        
		public bool IsDomainElement
		{
			// The table maps a domain element only when a sub type name is set; a blank or
			// whitespace name counts as none.
			get { return !string.IsNullOrWhiteSpace(EntitySubTypeName); }
		}

		public string TableIdentifierAlias
		{
			// Built from this table's own alias and field with no BaseTable fallback, e.g. alias
			// "T1" and field "ID" give "T1_ID".
			get { return TableAlias + "_" + TableIdentifierField; }
		}

        public string TableIdentifierField { get; set; }

		public string EntityIdentifierAlias
		{
			get { return TableAlias + "_" + EntityIdentifierField; }
		}

        public string EntityIdentifierField { get; set; }

		public string RevisionPointIdentifierAlias
		{
			get
			{
				// Returns an empty string rather than null when no revision point field is set,
				// and never looks at BaseTable.
				if (string.IsNullOrWhiteSpace(RevisionPointIdentifierField))
				{
					return string.Empty;
				}

				return TableAlias + "_" + RevisionPointIdentifierField;
			}
		}

		/// <summary>
		/// Walks up from this table and returns the first whose EntityName matches, or whose
		/// TableName matches if it is a revision table. Returns null when nothing in the chain
		/// matches; the comparisons are case sensitive.
		/// </summary>
		public TreeQueryTable BaseTableByEntityName(string entityName)
		{
			if (EntityName == entityName)
			{
				return this;
			}

			if (IsRevisionTable && TableName == entityName)
			{
				return this;
			}

			if (BaseTable != null)
			{
				return BaseTable.BaseTableByEntityName(entityName);
			}

			return null;
		}

		public TreeQueryTable(string tableName,
			string entityName, 
			string tableAlias,
            bool isRevisionTable)
		{
			TableName = tableName;
			TableAlias = tableAlias;
			EntityName = entityName;
			IsRevisionTable = isRevisionTable;

			// Only IElement tables, matched ignoring case, get entity type name, stereotype and
			// current state fields up front; other tables must have them set or inherit them
			// through BaseTable. No version field is set here.
			if (tableName.Equals("IElement", StringComparison.InvariantCultureIgnoreCase))
			{
				EntityTypeNameField = "EntityTypeName";
				StereoTypeIdField = "StereoTypeID";
				CurrentStateIdField = "CurrentStateID";
			}
		}

		/// <summary>
		/// The same table for callers that name the revision flag getRevisionTable.
		/// </summary>
		public TreeQueryTable(bool getRevisionTable, string tableName, string entityName, string tableAlias)
			: this(tableName, entityName, tableAlias, getRevisionTable)
		{
		}

		public string GetFullQualifiedEntityTypeName(string entityTypeName)
		{
			// A revision table has no qualified entity type name, so callers get null.
			if (IsRevisionTable)
			{
				return null;
			}

			return string.Format("Ixtevo.Objectif.Components.EntityComponent.Entities.{0}", entityTypeName);
		}

		/// <summary>
		/// Checks only this table's own field, unlike VersionField, which also resolves through
		/// BaseTable.
		/// </summary>
		public bool HasVersionField()
		{
			return !string.IsNullOrWhiteSpace(_versionField);
		}

		public TreeQueryTable VersionTable
        {
			get
			{
				if (HasVersionField())
				{
					return this;
				}
				if (BaseTable != null)
				{
					return BaseTable.VersionTable;
				}

				return null;
			}
		}

		public string VersionAlias
		{
			get
			{
				if (HasVersionField())
				{
					return TableAlias + "_" + VersionField;
				}
				if (BaseTable != null)
				{
					// Deferring to the base keeps the declaring table's alias: if "T2" has no
					// version field and its base "T1" declares "Version", this returns
					// "T1_Version".
					return BaseTable.VersionAlias;
				}

				return null;
			}
		}

		public string VersionField
		{
			get
			{
				if (HasVersionField())
				{
					return _versionField;
				}
				if (BaseTable != null)
				{
					return BaseTable.VersionField;
				}

                return null;
			}
			set
			{
				_versionField = value;
			}
		}

		public bool HasEntityTypeNameField()
		{
			return !string.IsNullOrWhiteSpace(_entityTypeNameField);
		}

		public bool HasStereoTypeIdField()
		{
			return !string.IsNullOrWhiteSpace(_stereoTypeIdField);
		}

		public bool HasCurrentStateIdField()
		{
			return !string.IsNullOrWhiteSpace(_currentStateIdField);
		}

		public TreeQueryTable EntityTypeNameTable
		{
			get
			{
				if (HasEntityTypeNameField())
				{
					return this;
				}

				if (BaseTable != null)
				{
					return BaseTable.EntityTypeNameTable;
				}

				return null;
			}
		}

		public TreeQueryTable StereoTypeIdTable
		{
			get
			{
				if (HasStereoTypeIdField())
				{
					return this;
				}

				if (BaseTable != null)
				{
					return BaseTable.StereoTypeIdTable;
				}

				return null;
			}
		}

		public TreeQueryTable CurrentStateIdTable
		{
			get
			{
				if (HasCurrentStateIdField())
				{
					return this;
				}

				if (BaseTable != null)
				{
					return BaseTable.CurrentStateIdTable;
				}

				return null;
			}
		}

		public string EntityTypeNameAlias
		{
			get
			{
				if (HasEntityTypeNameField())
				{
					return TableAlias +"_"+ EntityTypeNameField;
				}

				if (BaseTable != null)
				{
					return BaseTable.EntityTypeNameAlias;
				}

				return null;
			}
		}

		/// <summary>
		/// The setter writes only this table's field, but the getter may return a base table's
		/// field, so reading a value and writing it back copies the base's field onto this table.
		/// </summary>
		public string EntityTypeNameField
		{
			get
			{
				if (HasEntityTypeNameField())
				{
					return _entityTypeNameField;
				}

				if (BaseTable != null)
				{
					return BaseTable.EntityTypeNameField;
				}

				return null;
			}
			set
			{
				_entityTypeNameField = value;
			}
		}

		public string CurrentStateIdAlias
		{
			get
			{
				if (HasCurrentStateIdField())
				{
					// Current state, stereotype and deleted revision stub aliases use a fixed
					// suffix instead of the field name, e.g. alias "T1" gives
					// "T1_CurrentStateIdForEntityId". The row must carry the column under that
					// name for CreateEntityId to read it.
					return TableAlias + "_CurrentStateIdForEntityId";
				}

				if (BaseTable != null)
				{
					return BaseTable.CurrentStateIdAlias;
				}

				return null;
			}
		}

		public string CurrentStateIdField
		{
			get
			{
				if (HasCurrentStateIdField())
				{
					return _currentStateIdField;
				}

				if (BaseTable != null)
				{
					return BaseTable.CurrentStateIdField;
				}

				return null;
			}
			set
			{
				_currentStateIdField = value;
			}
		}


		public string StereoTypeIdAlias
		{
			get
			{
				if (HasStereoTypeIdField())
				{
					return TableAlias + "_StereoTypeIdForEntityId";
				}
				
				if (BaseTable != null)
				{
					return BaseTable.StereoTypeIdAlias;
				}

				return null;
			}
		}

		public string StereoTypeIdField
		{
			get
			{
				if (HasStereoTypeIdField())
				{
					return _stereoTypeIdField;
				}
				
				if (BaseTable != null)
				{
					return BaseTable.StereoTypeIdField;
				}

                return null;
			}
			set
			{
				_stereoTypeIdField = value;
			}
		}

		public bool HasHierarchyIdPathField()
		{
			return !string.IsNullOrWhiteSpace(_hierarchyIdPathField);
		}

		public TreeQueryTable HierarchyIdPathTable
		{
			get
			{
				if (HasHierarchyIdPathField())
				{
					return this;
				}
				
				if (BaseTable != null)
				{
					return BaseTable.HierarchyIdPathTable;
				}

				return null;
			}
		}

		public string HierarchyIdPathField
		{
			get
			{
				if (HasHierarchyIdPathField())
				{
					return _hierarchyIdPathField;
				}
				
				if (BaseTable != null)
				{
					return BaseTable.HierarchyIdPathField;
				}

				return null;
			}
			set
			{
				_hierarchyIdPathField = value;
			}
		}
        
		public string HierarchyIdPathAlias
		{
			get
			{
				if (HasHierarchyIdPathField())
				{
					return TableAlias + "_" + HierarchyIdPathField;
				}

				if (BaseTable != null)
				{
					return BaseTable.HierarchyIdPathAlias;
				}

				return null;
			}
		}

		public bool HasRevisionKindField()
		{
			return !string.IsNullOrWhiteSpace(_revisionKindField);
		}

		public TreeQueryTable RevisionKindTable
		{
			get
			{
				if (HasRevisionKindField())
				{
					return this;
				}

				if (BaseTable != null)
				{
					return BaseTable.RevisionKindTable;
				}

				return null;
			}
		}

		public string RevisionKindField
		{
			get
			{
				if (HasRevisionKindField())
				{
					return _revisionKindField;
				}
				
				if (BaseTable != null)
				{
					return BaseTable.RevisionKindField;
				}

				return null;
			}
			set
			{
				_revisionKindField = value;
			}
		}

		public string DeletedRevisionStubField
		{
			get
			{
				if (HasDeletedRevisionStubField())
				{
					return _deletedRevisionStubField;
				}
				
				if (BaseTable != null)
				{
					return BaseTable.DeletedRevisionStubField;
				}

				return null;
			}
			set
			{
				_deletedRevisionStubField = value;
			}
		}

		public bool HasDeletedRevisionStubField()
		{
			return !string.IsNullOrWhiteSpace(_deletedRevisionStubField);
		}

		public TreeQueryTable DeletedRevisionStubTable
		{
			get
			{
				if (HasDeletedRevisionStubField())
				{
					return this;
				}

				return BaseTable?.DeletedRevisionStubTable;
			}
		}

		public string DeletedRevisionStubAlias
		{
			get
			{
				if (HasDeletedRevisionStubField())
				{
					return TableAlias + "_DeletedRevisionStubForEntityId";
				}
				
				if (BaseTable != null)
				{
					return BaseTable.DeletedRevisionStubAlias;
				}

				return null;
			}
		}

		public bool IsElementUserdefinedPropertiesOwner { get; set; }

		public TreeQueryTable ElementUserdefinedPropertiesOwnerTable
		{
			get
			{
				// Ownership is a flag, not a field, so the owner is the first flagged table even
				// when its stereotype identifier field is blank.
				if (IsElementUserdefinedPropertiesOwner)
				{
					return this;
				}

				if (BaseTable != null)
				{
					return BaseTable.ElementUserdefinedPropertiesOwnerTable;
				}

				return null;
			}
		}

		public string ElementUserdefinedPropertiesOwnerStereotypeIdentifierField
		{
			get
			{
				// An owner returns its own field even when that is null; the search stops at the
				// first flagged table.
				if (IsElementUserdefinedPropertiesOwner)
				{
					return _elementUserdefinedPropertiesOwnerStereotypeIdentifierField;
				}

				if (BaseTable != null)
				{
					return BaseTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField;
				}

				return null;
			}
			set
			{
				_elementUserdefinedPropertiesOwnerStereotypeIdentifierField = value;
			}
		}

		public string ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias
		{
			get
			{
				if (IsElementUserdefinedPropertiesOwner)
				{
					return TableAlias + "_" + ElementUserdefinedPropertiesOwnerStereotypeIdentifierField;
				}
				if (BaseTable != null)
				{
					return BaseTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias;
				}

				return null;
			}
		}

		public EntityId CreateEntityId(RiaSession session, Hashtable queryResultRow,
			EntityComponent.Entities.RevisionPoint contextRevisionPoint)
		{
			// Revision rows build a RevisionEntityId: the table identifier column gives the id,
			// the entity identifier column gives the original id, and the revision point comes
			// from contextRevisionPoint, which must not be null here. In both branches the version
			// column must hold a boxed long, or the cast throws.
			if (IsRevisionTable)
			{
				return CreateRevisionEntityId(queryResultRow[TableIdentifierAlias].ToString(),
					(long) queryResultRow[VersionAlias], queryResultRow[EntityIdentifierAlias].ToString(),
                    contextRevisionPoint.Id,
					queryResultRow.GetValueAsBool(DeletedRevisionStubAlias));
			}

			// Each optional column is read only when its alias is non-empty and the row value is
			// not null. A Hashtable returns null for a missing key, so an absent column gives a
			// null id.
			var stereoTypeId = !string.IsNullOrEmpty(ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias) &&
							   queryResultRow[ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias] != null
				? queryResultRow[ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias].ToString()
				: null;
			// The hierarchy path value becomes the hierarchical owner id, from which the overload
			// below sets the entity's context.
			var domainElementDistanceFromHierarchyOwnerToRoot =
				!string.IsNullOrEmpty(HierarchyIdPathAlias) && queryResultRow[HierarchyIdPathAlias] != null
					? queryResultRow[HierarchyIdPathAlias].ToString()
					: null;
			var domainElementCurrentStateId =
				!string.IsNullOrEmpty(CurrentStateIdAlias) && queryResultRow[CurrentStateIdAlias] != null
					? queryResultRow[CurrentStateIdAlias].ToString()
					: null;

			// The entity identifier column is required: a null value there throws on ToString.
			return CreateEntityId(session,
                queryResultRow[EntityIdentifierAlias].ToString(),
				(long) queryResultRow[VersionAlias],
                stereoTypeId, 
                domainElementDistanceFromHierarchyOwnerToRoot,
				domainElementCurrentStateId);
		}

		public EntityId CreateEntityId(RiaSession session, string entityId, long version, 
            string stereoTypeId, string hierarchicalOwnerId, string currentStateId)
		{
            // The type and super type ids come from this table, not from the row.
            var entityIdentifier = new EntityId(EntityTypeId, EntitySuperTypeId, entityId, version, stereoTypeId, currentStateId);

			// The context must be set first, because the access kind lookup below reads
			// entityIdentifier.ContextId. Without an owner id, ContextId stays as the EntityId
			// constructor left it.
			SetEntityIdContext(entityIdentifier, hierarchicalOwnerId);
            entityIdentifier.ElementAccessKind = RiaAccessScopeService.GetElementAccessKind(session, entityIdentifier.ContextId, hierarchicalOwnerId, EntityTypeId, stereoTypeId, currentStateId);
			return entityIdentifier;
		}

		/// <summary>
		/// Like the overload above, but the caller supplies the type id, which the access kind
		/// lookup also uses; the super type id still comes from this table.
		/// </summary>
		public EntityId CreateEntityId(RiaSession session, string entityTypeId, string entityId, long version, string stereoTypeId, string hierarchicalOwnerId, string currentStateId)
		{
			EntityId entityIdentifier = null;
			if(entityTypeId != EntityTypeId)
			{
				entityIdentifier = new EntityId(entityTypeId, EntitySuperTypeId, entityId, version, stereoTypeId, currentStateId);
            }
            else
            {
				entityIdentifier = new EntityId(entityTypeId, EntitySuperTypeId, entityId, version, stereoTypeId, currentStateId);
            }
			SetEntityIdContext(entityIdentifier, hierarchicalOwnerId);
            entityIdentifier.ElementAccessKind = RiaAccessScopeService.GetElementAccessKind(session, entityIdentifier.ContextId, hierarchicalOwnerId, entityIdentifier.EntityTypeId, stereoTypeId, currentStateId);
			return entityIdentifier;
		}

		private void SetEntityIdContext(EntityId entityId, string hierarchicalOwnerId)
		{
			// A blank owner id leaves the context untouched, and so does a failed TryGetContextId,
			// so ContextId and ContextKind change only after a successful lookup.
			if (string.IsNullOrWhiteSpace(hierarchicalOwnerId))
			{
				return;
			}

			long contextId = 0;
			ContextKind contextKind = default(ContextKind);

			if (RiaContextService.TryGetContextId(hierarchicalOwnerId, out contextId, out contextKind))
			{
				entityId.ContextId = contextId;
				entityId.ContextKind = contextKind;
			}
		}

		public EntityId CreateRevisionEntityId(string entityId, long version,
			string originalId, long revisionPointId, bool isDeletedRevisionStub)
		{
			// The RevisionEntityId constructor takes the revision point id before the original id,
			// the reverse of this method's parameter order.
			return new RevisionEntityId(EntityTypeId, EntitySuperTypeId, entityId, version, revisionPointId, originalId, isDeletedRevisionStub);
		}

		public EntityId CreateRevisionEntityId(string entityTypeId, string entityId, long version,
		 string originalId, long revisionPointId, bool isDeletedRevisionStub)
		{
			return new RevisionEntityId(entityTypeId, EntitySuperTypeId, entityId, version, revisionPointId, originalId, isDeletedRevisionStub);
		}

		public TreeQueryTable Clone(string newTableAlias)
		{
			return Clone(newTableAlias, new Dictionary<string, TreeQueryTable>());
		}

		/// <summary>
		/// Registers the clone under the old alias before cloning the base, so the caller can map
		/// every table in the chain to its copy. Dictionary.Add throws if an alias is already
		/// present, including one the caller passed in.
		/// </summary>
		public TreeQueryTable Clone(string newTableAlias, Dictionary<string, TreeQueryTable> clonedTablesByOldAlias)
		{
			var clonedTable = new TreeQueryTable(TableName, EntityName, newTableAlias, this.IsRevisionTable);
			clonedTable.TableIdentifierField = TableIdentifierField;
			clonedTable.EntityIdentifierField = EntityIdentifierField;
            clonedTable.EntityTypeId = EntityTypeId;
			clonedTable.EntitySuperTypeId = EntitySuperTypeId;
			clonedTable.EntitySubTypeName = EntitySubTypeName;
			clonedTable.EntitySubTypeNameField = EntitySubTypeNameField;
			clonedTable.RevisionPointIdentifierField = RevisionPointIdentifierField;


			clonedTablesByOldAlias.Add(TableAlias, clonedTable);

			// Only fields this table declares are copied, so inherited ones keep resolving through
			// the cloned base. An IElement clone still gets the constructor's defaults when the
			// source lacks them.
			if (HasEntityTypeNameField())
			{
				clonedTable.EntityTypeNameField = EntityTypeNameField;
			}
			if (HasStereoTypeIdField())
			{
				clonedTable.StereoTypeIdField = StereoTypeIdField;
			}
			if (HasCurrentStateIdField())
			{
				clonedTable.CurrentStateIdField = CurrentStateIdField;
			}
			if (HasVersionField())
			{
				clonedTable.VersionField = VersionField;
			}
			if (HasHierarchyIdPathField())
			{
				clonedTable.HierarchyIdPathField = HierarchyIdPathField;
			}
			clonedTable.IsElementUserdefinedPropertiesOwner = IsElementUserdefinedPropertiesOwner;
			// Reads the private field, because the property on a table that is not the owner would
			// return the base's value and copy it onto the clone.
			if (!string.IsNullOrWhiteSpace(_elementUserdefinedPropertiesOwnerStereotypeIdentifierField))
			{
				clonedTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = _elementUserdefinedPropertiesOwnerStereotypeIdentifierField;
			}
			if (HasRevisionKindField())
			{
				clonedTable.RevisionKindField = RevisionKindField;
			}
			if (HasDeletedRevisionStubField())
			{
				clonedTable.DeletedRevisionStubField = DeletedRevisionStubField;
			}

            if (BaseTable != null)
            {
                // Each base level appends "1" to the alias, so cloning as "X" gives bases "X1",
                // then "X11", which keeps the aliases distinct along the chain.
                clonedTable.BaseTable = BaseTable.Clone(newTableAlias + "1", clonedTablesByOldAlias);
            }

            return clonedTable;
		}
	}
}
