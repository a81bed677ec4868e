/*
 * Merges the stereotype trees that each system holds into one shared set of global stereotypes
 * during a database upgrade, then repoints everything that referenced the replaced rows.
 * MergeStereoTypes runs a fixed sequence. It first makes in-place repairs (uuids, BuildIn flags,
 * revision system columns, unique-id settings). It then walks every system's stereotype tree
 * recursively, creating or reusing global copies keyed by a hierarchical key path and recording
 * old-to-new id maps in four fields. The later steps read those maps to copy static properties,
 * description templates, property types and enum values to the global stereotypes, rewrite foreign
 * keys in batched CASE updates, and delete the replaced rows and old columns. Every statement runs
 * on the session's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_43_To_44
{
	/// <summary>
	/// Keeps the id maps as instance state shared by the steps of one MergeStereoTypes run; the
	/// private steps that read the maps rely on MergeStereoTypes having created them first.
	/// </summary>
	internal class StereoTypeMerger
	{
		/// <summary>
		/// One IStereoType row as returned by ReadStereotypes. When a row is the first seen for its
		/// key path, the same object becomes the global entry after its StereoTypeId is overwritten
		/// with the new global id.
		/// </summary>
		private class StereoTypeInfo
		{
			public long StereoTypeId { get; set; }
			public string Name { get; set; }
			public string Key { get; set; } // = Name for UserDefined types, Uuid for BuildIn
			public Guid UUid { get; set; }
			public bool BuildIn { get; set; }
			public bool Visible { get; set; }
		}

		/// <summary>
		/// One StaticProperty row; StereoTypeId holds its ParentID. NewName is set only when a
		/// same-named property with a different value already exists under the same global
		/// stereotype; null means the copy keeps the template's name and uuid.
		/// </summary>
		private class StaticPropertyInfo
		{
			public long StaticPropertyId { get; set; }
			public long StereoTypeId { get; set; }
			public string Name { get; set; }
			public string NewName { get; set; }
			public string ValueAsString { get; set; }
		}
		
		/// <summary>
		/// One IPropertyType row joined with its default IProperty. DefaultValue is the default
		/// rendered as text and is used only for the equality test. DefaultEnumValueID and
		/// DefaultPropertyValueID are 0 when there is no default. NewPropertyTypeID is filled when
		/// the row is copied.
		/// </summary>
		private class PropertyTypeInfo
		{
			public long PropertyTypeID { get; set; }
			public long NewPropertyTypeID { get; set; }
			public string EntityTypeName { get; set; }
			public string Name { get; set; }											
			public int Type { get; set; }												
			public bool IsHidden { get; set; }										
			public bool IsBuildIn { get; set; }										
			public int Cardinality { get; set; }										
			public int ByteArrayFormat { get; set; }									
			public int LargeTextFormat { get; set; }	
			public string DefaultValue { get; set; }									
			public long DefaultEnumValueID { get; set; }
			public long DefaultPropertyValueID { get; set; }
			/// <summary>
			/// Filled only for property types whose EntityTypeName is IEnumPropertyType, keyed by
			/// value name; for other types it stays null.
			/// </summary>
			public Dictionary<string, EnumPropertyTypeValueInfo> EnumValues { get; set; }						
		}

		/// <summary>
		/// NewEnumPropertyTypeValueID is set only on values that were copied for a global property
		/// type; TryMergePropertyTypeEnumValue reads it from that global side.
		/// </summary>
		private class EnumPropertyTypeValueInfo
		{
			public long EnumPropertyTypeValueID { get; set; }
			public long NewEnumPropertyTypeValueID { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// Key is the comma-joined chain of Keys from the system root down, e.g.
		/// "Root,&lt;uuid&gt;"; the value's StereoTypeId is the global id. Paths are shared across
		/// systems, so the same path in two systems resolves to one global stereotype.
		/// </summary>
		private IDictionary<string, StereoTypeInfo> _globalStereoTypesByHierarchicalKeyPath;
		/// <summary>
		/// Old system stereotype id to global id, only for stereotypes that were merged. Its keys
		/// are exactly the rows that DeleteUnusedStereoTypes removes at the end.
		/// </summary>
		private IDictionary<long, long> _globalStereoTypeIdsByPrevId;
		/// <summary>
		/// Old property type id to new id, covering both copied and mapped-onto-existing property
		/// types; every key is deleted by DeleteUnusedPropertyTypesAndEnumValues.
		/// </summary>
		private IDictionary<long, long> _globalPropertyTypeIdsByPrevId;
		/// <summary>
		/// Old enum value id to new enum value id; used only to rewrite
		/// IProperty.ValueAsEnumValueID.
		/// </summary>
		private IDictionary<long, long> _globalPropertyTypeValueIdsByPrevId;

		internal void MergeStereoTypes(SqlSession session)
		{
			// Called before any step below generates ids with NHibernateHiLoGenerator.Generate.
			NHibernateHiLoGenerator.Initialize();

			// These repairs run before the tree walk because ReadStereotypes derives each row's
			// merge key from its Uuid and BuildIn values, so corrected uuids and flags must
			// already be in place.
			RepairStereoTypeUuids(session);
			SetBuildInFlagForStereoTypes(session);
			SetBuildInFlagForPropertyTypesOfBuildInStereoTypes(session);
			SetSystemSpecificStereoTypeAttributeForRevisions(session);
			// Runs while stereotypes still have their old ids and hierarchies; the
			// UniqueIdSettings rows it creates point at old ids and are repointed later by
			// UpdateStereoTypeReferences.
			UpgradeUniqueIds(session);

			// The maps are created only here, so none of the steps above may read them; a repeated
			// call starts from empty maps.
			_globalStereoTypesByHierarchicalKeyPath = new Dictionary<string, StereoTypeInfo>();
			_globalStereoTypeIdsByPrevId = new Dictionary<long, long>();
			_globalPropertyTypeIdsByPrevId = new Dictionary<long, long>();
			_globalPropertyTypeValueIdsByPrevId = new Dictionary<long, long>();

			// The key-path dictionary persists across systems: if system 1's root "A" becomes
			// global id 900, system 2's root "A" is mapped to 900 without creating a second row.
			foreach (long systemId in ISystemUpgrade.GetSystemIds(session))
			{
				MergeSystemStereoTypes(session, systemId);
			}

			// Order matters from here: the state machine pairs must be read before
			// DropOldStereoTypeColumns removes StateMachineID; references must be repointed before
			// the old stereotypes are deleted; property types must be merged before their
			// references are updated and the old rows are deleted.
			UpgradeStateMachines(session);
			UpdateStereoTypeReferences(session);
			MergeStaticProperties(session);
			MergeDescriptionTemplates(session);
			MergePropertyTypesForGlobalStereoTypes(session);
			UpdatePropertyTypeReferences(session);
			DeleteUnusedPropertyTypesAndEnumValues(session);
			DeleteUnusedStereoTypes(session);
			DropOldStereoTypeColumns(session);
		}

		/// <summary>
		/// Runs last because ReadStereotypes filters on ParentId and
		/// GetStereoTypeIdStateMachineIdSet reads StateMachineID, and both are used earlier in the
		/// sequence.
		/// </summary>
		private void DropOldStereoTypeColumns(SqlSession session)
		{
			DropColumn(session, "IStereoType", "ParentId");
			DropColumn(session, "IStereoTypeRevision", "ParentId");
			DropColumn(session, "IStereoType", "StateMachineID");
			DropColumn(session, "IStereoTypeRevision", "StateMachineID");
		}

		private void DropColumn(SqlSession session, string tableName, string columnName)
		{
			// Table and column names are formatted directly into the statement inside brackets;
			// the only callers pass fixed literals.
			var statement =
				string.Format(
					" ALTER TABLE [{0}] DROP COLUMN [{1}]",
					tableName,
					columnName);

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not drop colum '{0}' from table '{1}'", columnName, tableName));
		}



		#region Update Stereotype-References

		/// <summary>
		/// Each call first increments the Version of rows that point at an old stereotype id and
		/// then rewrites the key to the global id, using the same map for all seven tables.
		/// </summary>
		private void UpdateStereoTypeReferences(SqlSession session)
		{
			// Only update references to stereotype. References are updated in the order defined in GlobalFKeyDependencyManager
			// First IElement, then ProfileStereoType, because ProfileStereoType (dependen) will be find by queries watching IElement (principle table).
			UpdateFKeyReferencesInTable(session,
				"IElement",
				"IElementID",
				"StereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: false);

			UpdateFKeyReferencesInTable(session,
				"ProfileStereoType",
				"ProfileStereoTypeID",
				"StereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: false);

			// Document, DocumentTemplate and Pattern keep their Version in IElement, so
			// isIElementDerivedClass makes the increment go through IElement by primary key.
			UpdateFKeyReferencesInTable(session,
				"Document",
				"DocumentID",
				"ContextStereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: true);

			UpdateFKeyReferencesInTable(session,
				"DocumentTemplate",
				"DocumentTemplateID",
				"ContextStereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: true);

			UpdateFKeyReferencesInTable(session,
				"Pattern",
				"PatternID",
				"ContextStereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: true);

			UpdateFKeyReferencesInTable(session,
				"UniqueId",
				"UniqueIdID",
				"StereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: false);

			UpdateFKeyReferencesInTable(session,
				"UniqueIdSettings",
				"UniqueIdSettingsID",
				"StereoTypeID",
				_globalStereoTypeIdsByPrevId,
				incrementEntityVersion: true,
				isIElementDerivedClass: false);
		}

		/// <summary>
		/// SuperStereotypeID is cleared on the rows about to be deleted before they are removed, so
		/// none of them is still referenced as a super stereotype by another row in the same
		/// delete.
		/// </summary>
		private void DeleteUnusedStereoTypes(SqlSession session)
		{
			ResetParentFKeysForStereoTypes(session);
			DeleteStereoTypes(session);
		}

		private void ResetParentFKeysForStereoTypes(SqlSession session)
		{
			// With an empty map the IN builder returns an empty string, leaving a bare WHERE, so
			// the statement is skipped.
			if (_globalStereoTypeIdsByPrevId.Count == 0)
			{
				return;
			}

			// Only the replaced system rows (the map keys) are touched; global rows and unmerged
			// system rows keep their parents.
			var statement =
				" UPDATE [IStereoType] " +
				" SET SuperStereotypeID = NULL " +
				" WHERE " +
				BuildValueListForSqlInClause("IStereoTypeID", _globalStereoTypeIdsByPrevId.Keys.ToList());

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not update stereotypes"));
		}

		private void DeleteStereoTypes(SqlSession session)
		{
			// Unmerged stereotypes are not in the map and remain; they were re-parented in place
			// by SetSystemSpecificStereoTypeAttribute.
			DeleteEntities(session, "IStereoType", "IStereoTypeID", _globalStereoTypeIdsByPrevId.Keys.ToList());
		}

		private void DeleteEntities(SqlSession session, string tableName, string idColumnName, List<long> idsToDelete)
		{
			// Guards against the bare WHERE that an empty id list would produce.
			if (idsToDelete.Count == 0)
			{
				return;
			}

			var statement =
				string.Format(" DELETE FROM [{0}] WHERE ", tableName)
				+ BuildValueListForSqlInClause(idColumnName, idsToDelete);

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not delete entities from table '{0}'", tableName));
		}

		/// <summary>
		/// Splits the values into IN lists of at most 1000 joined with OR. With 2500 ids the result
		/// is "col IN (1000 ids) OR col IN (1000 ids) OR col IN (500 ids)". An empty list gives "".
		/// Values are longs, so the text contains only digits, minus signs and commas.
		/// </summary>
		private string BuildValueListForSqlInClause(string columnName, List<long> columnValues)
		{
			var valueList = "";

			// inClause: At the moment the Number of Operands is limited by the DBMS-specification to 1000 operands. 
			// varCharacters: MS SQL Server supports long NChar-Strings: The length of constant must be much smaller than this limit. 
			for (int i = 0; i < columnValues.Count; i += 1000)
			{
				if (i > 0)
				{
					// Combine different clauses, if there's more than one with an OR
					valueList += " OR ";
				}

				// The last chunk takes what is left: at i = 2000 with 2500 values, Math.Min(1000,
				// 500) gives 500.
				List<long> subList = columnValues.GetRange(i, Math.Min(1000, columnValues.Count - i));
				valueList += columnName + " IN ( " + string.Join(",", subList) + " ) ";
			}

			return valueList;
		}

		/// <summary>
		/// Builds "UPDATE t SET fk = CASE fk WHEN old THEN new ... ELSE fk END" with no WHERE, so
		/// every row is visited and keys not in the map keep their value. Dictionary Keys and
		/// Values enumerate in the same order, so prevIdList[i] and newIdList[i] form a pair.
		/// </summary>
		private void UpdateFKeyReferencesInTable(
			SqlSession session,
			string tableName,
			string pKeyColumnName,
			string fKeyColumnName,
			IDictionary<long, long> newIdsByPrevId,
			bool incrementEntityVersion,
			bool isIElementDerivedClass)
		{
			// An empty map would produce a CASE with no WHEN branches, so nothing is run.
			if (newIdsByPrevId.Count == 0)
			{
				return;
			}

			var bucketStart = 0;
			var prevIdList = newIdsByPrevId.Keys.ToList();
			var newIdList = newIdsByPrevId.Values.ToList();

			// Versions are incremented first because the increment selects rows by the old key
			// values, which no longer match once the rewrite below has run.
			if (incrementEntityVersion)
			{
				IncrementEntityVersionForReferencingElements(
					session,
					tableName,
					pKeyColumnName,
					fKeyColumnName,
					prevIdList,
					isIElementDerivedClass);
			}

			// Each statement carries at most 1000 WHEN branches: 2300 pairs give three statements
			// with 1000, 1000 and 300 branches.
			while (prevIdList.Count > bucketStart)
			{
				var bucketEnd = bucketStart + 1000;

				var statement = new StringBuilder();
				statement.AppendLine(string.Format("UPDATE [{0}]", tableName));
				statement.AppendLine(string.Format("SET [{0}] = CASE [{1}]", fKeyColumnName, fKeyColumnName));

				for (int i = bucketStart; i < Math.Min(bucketEnd, prevIdList.Count); i++)
				{
					statement.AppendLine(string.Format("WHEN {0} THEN {1}", prevIdList[i], newIdList[i]));
				}
				statement.AppendLine(string.Format("ELSE [{0}]", fKeyColumnName));
				statement.AppendLine("END");

				DatabaseActions.ExecuteNonQuery(
					new SqlCommand(statement.ToString(), session.SqlConnection, session.SqlTransaction),
					string.Format("Could not update fkeys for table '{0}'", tableName));

				// bucketEnd can pass the list end; the loop condition then stops the loop.
				bucketStart = bucketEnd;
			}
		}

		/// <summary>
		/// Increments Version once for each row whose key is in fKeyIds. For IElement-derived
		/// tables the increment goes to the IElement rows whose ids equal the matching rows'
		/// primary keys; otherwise it goes to the table's own Version column.
		/// </summary>
		private void IncrementEntityVersionForReferencingElements(
			SqlSession session,
			string tableName,
			string pKeyColumnName,
			string fKeyColumnName,
			List<long> fKeyIds,
			bool isIElementDerivedClass)
		{
			if (fKeyIds.Count == 0)
			{
				return;
			}

			// IElement is unique set of records, where selected elements are collected.
			// All other Entities are Entity-Intanceses from IElement.
			var statement = String.Empty;
			if (isIElementDerivedClass)
			{
				statement =
					string.Format(" UPDATE [IElement]")
					+ string.Format(" SET [Version] = [Version] + 1 ")
					+ string.Format(" WHERE IElementID IN ")
					+ string.Format(" ( SELECT [{0}] FROM [{1}] WHERE {2} )", pKeyColumnName, tableName, BuildValueListForSqlInClause(fKeyColumnName, fKeyIds));
			}
			else
			{
				statement =
					string.Format("UPDATE [{0}]", tableName)
					+ " " +
					string.Format("SET [Version] = [Version] + 1 ")
					+ string.Format("WHERE ")
					+ BuildValueListForSqlInClause(fKeyColumnName, fKeyIds);                
			}

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not increment element version"));
		}

		/// <summary>
		/// Handles the roots of one system (rows whose ParentId is the system id). The root's Key
		/// alone is its path. The first root seen for a path is copied as a global root, and later
		/// roots with that path reuse it. Each old root id is mapped to the global id, and the walk
		/// then continues down with hierarchy prefix "globalId,".
		/// </summary>
		private void MergeSystemStereoTypes(SqlSession session, long systemId)
		{
			foreach (var systemStereotype in GetSystemRootStereotypes(session, systemId))
			{
				var systemStereoTypeId = systemStereotype.StereoTypeId;
				var systemrootkeypath = systemStereotype.Key;

				StereoTypeInfo globalStereoType;
				if (!_globalStereoTypesByHierarchicalKeyPath.TryGetValue(systemrootkeypath, out globalStereoType))
				{
					// Super id 0 makes it a global root with hierarchy "newId,". createUuid false
					// keeps the template's Uuid, and a null system id marks it built-in with no
					// owning system.
					var newId = CreateGlobalStereoTypeFromSystemStereoType(session, systemStereoTypeId, 0, null, systemStereotype.Name, false, null);
					// Reuses the read object as the global entry; overwriting StereoTypeId makes
					// later lookups return the global id.
					globalStereoType = systemStereotype;
					globalStereoType.StereoTypeId = newId;

					_globalStereoTypesByHierarchicalKeyPath.Add(systemrootkeypath, globalStereoType);
				}

				// Dictionary.Add throws if the same old id is mapped twice.
				_globalStereoTypeIdsByPrevId.Add(systemStereoTypeId, globalStereoType.StereoTypeId);

				MergeSubStereoTypes(session, true, systemId, systemStereoTypeId, globalStereoType.StereoTypeId, (globalStereoType.StereoTypeId.ToString() + ","), systemrootkeypath);
			}
		}

		/// <summary>
		/// Recursive walk below one stereotype. A subtype is merged into a global stereotype only
		/// if it and every ancestor below the root are built-in, because superStereoTypeIsBuildIn
		/// carries false down once any ancestor is not. Any other subtype keeps its own row and is
		/// re-parented in place.
		/// </summary>
		private void MergeSubStereoTypes(SqlSession session,
			bool superStereoTypeIsBuildIn,
			long systemId,
			long prevSuperStereoTypeId,
			long newSuperStereoTypeId,
			string globalHierarchicalSuperStereoTypeId,
			string superStereoTypeHierarchicalKeyPath)
		{
			foreach (var subStereotype in GetSubStereotypes(session, prevSuperStereoTypeId))
			{
				var prevStereoTypeId = subStereotype.StereoTypeId;
				// Unmerged rows keep their own id, so their children are attached under them in
				// the recursion below.
				var newStereoTypeId = prevStereoTypeId;

				var stereoTypeIsBuildIn = subStereotype.BuildIn && superStereoTypeIsBuildIn;
				// Example path: root key "Root", built-in child with uuid U gives "Root,U"; a
				// user-defined grandchild named "Foo" would give "Root,U,Foo".
				var stereoTypeHierarchicalPath = superStereoTypeHierarchicalKeyPath + "," + subStereotype.Key;

				if (stereoTypeIsBuildIn)
				{
					StereoTypeInfo globalStereoType;
					if (!_globalStereoTypesByHierarchicalKeyPath.TryGetValue(stereoTypeHierarchicalPath, out globalStereoType))
					{
						// The global copy gets the global parent as super id, and its hierarchy
						// becomes the parent's prefix plus its new id plus a comma.
						var newId = CreateGlobalStereoTypeFromSystemStereoType(session, prevStereoTypeId, newSuperStereoTypeId, globalHierarchicalSuperStereoTypeId, subStereotype.Name, false, null);
						globalStereoType = subStereotype;
						globalStereoType.StereoTypeId = newId;

						_globalStereoTypesByHierarchicalKeyPath.Add(stereoTypeHierarchicalPath, globalStereoType);
					}

					newStereoTypeId = globalStereoType.StereoTypeId;
					_globalStereoTypeIdsByPrevId.Add(prevStereoTypeId, globalStereoType.StereoTypeId);
				}
				else
				{
					// Unmerged row: only its system, super id, hierarchy and context kind are
					// rewritten; its id stays, so nothing needs to be remapped for it.
					SetSystemSpecificStereoTypeAttribute(session, newStereoTypeId, systemId, newSuperStereoTypeId, globalHierarchicalSuperStereoTypeId);
				}

				// Children are read by the old id because they still point at it through
				// SuperStereotypeID. The hierarchy prefix grows by the id used on this level, e.g.
				// "900," plus 905 gives "900,905,".
				MergeSubStereoTypes(session, stereoTypeIsBuildIn, systemId, prevStereoTypeId, newStereoTypeId, (globalHierarchicalSuperStereoTypeId + newStereoTypeId.ToString() + ","), stereoTypeHierarchicalPath);
			}
		}

		private void SetSystemSpecificStereoTypeAttribute(SqlSession session, long stereotypeId, long systemId,  long superStereoTypeId, string hierarchicalSuperStereoTypeId)
		{
			var statement = new SqlCommand(
				" Update [IStereoType] " +
				" Set [ParentAsSystemID] = @systemid, [SuperStereotypeID] = @superid, [ContextKind] = @contextkind, " + 
				" [HierarchicalSuperStereotypeId] = @hid " +
				" Where [IStereoTypeID] = @id", session.SqlConnection, session.SqlTransaction);
			statement.Parameters.AddWithValue("@systemid", systemId);
			statement.Parameters.AddWithValue("@superid", superStereoTypeId);
			statement.Parameters.AddWithValue("@hid", string.Format("{0}{1},", hierarchicalSuperStereoTypeId, stereotypeId));
			statement.Parameters.AddWithValue("@contextkind", Convert.ToInt32(StereoTypeContextKind.Global));
			statement.Parameters.AddWithValue("@id", stereotypeId);

			DatabaseActions.ExecuteNonQuery(statement, string.Format("Could not set system attributes for sterotype"));
		}
		
		/// <summary>
		/// For each non-built-in revision, the statement takes the first entry of its
		/// HierarchicalSuperStereotypeId via Left and CharIndex ("12,40,77," gives "12") and copies
		/// the non-null ParentID of that root revision into ParentAsSystemID. It runs before the
		/// merge, so the hierarchy still holds old ids.
		/// </summary>
		private void SetSystemSpecificStereoTypeAttributeForRevisions(SqlSession session)
		{
			// SystemID can be found with Ixtevo-Baselang-ID, that is the first element in HierarchicalSuperStereoType
			var statement = new SqlCommand(
				string.Format("Update [IStereoTypeRevision] " +
				" Set [ContextKind] = @contextkind, [ParentAsSystemID] = " +
				" ( Select Distinct root.[ParentID] " +
				"   From [IStereoTypeRevision] root " +
				"   Where root.[IStereoTypeID] In " +
				"      (Select Left(contextstereotype.[HierarchicalSuperStereotypeId], " +
				"                    CharIndex(',', contextstereotype.[HierarchicalSuperStereotypeId]) - 1) " +
				"       From [IStereoTypeRevision] contextstereotype " +
				"       Where contextstereotype.[IStereoTypeID] = IStereoTypeRevision.[IStereoTypeID] " +
				"      ) And root.[ParentID] Is Not Null " +
				" ) Where [IStereoTypeRevision].[BuildIn] = 0"
				), session.SqlConnection, session.SqlTransaction);

			statement.Parameters.AddWithValue("@contextkind", Convert.ToInt32(StereoTypeContextKind.Global));

			DatabaseActions.ExecuteNonQuery(statement, string.Format("Could not set system attributes for Stereotype revisions"));
		}

		/// <summary>
		/// Roots of a system are the rows whose ParentId equals the system id.
		/// </summary>
		private List<StereoTypeInfo> GetSystemRootStereotypes(SqlSession session, long systemId)
		{
			return ReadStereotypes(session, systemId: systemId);
		}

		/// <summary>
		/// Direct children are the rows whose SuperStereotypeID equals the given id.
		/// </summary>
		private List<StereoTypeInfo> GetSubStereotypes(SqlSession session, long superStereoTypeId)
		{
			return ReadStereotypes(session, superStereoTypeId: superStereoTypeId);
		}

		/// <summary>
		/// Uses exactly one filter: systemId wins if both are given, and passing neither throws
		/// NotSupportedException. BuildIn is read as a 64-bit integer where any non-zero value
		/// counts as true, and Key becomes the uuid text for built-in rows or the name otherwise.
		/// </summary>
		private List<StereoTypeInfo> ReadStereotypes(SqlSession session,
			long? systemId = null,
			long? superStereoTypeId = null)
		{
			var query =
				"SELECT [IStereoTypeID],[Name],[Uuid],[BuildIn],[Visible] "
				+ "FROM [IStereoType] ";

			SqlCommand statement;

			if (systemId.HasValue)
			{
				query += "WHERE [ParentId] = @sytemId";

				statement = new SqlCommand(query, session.SqlConnection, session.SqlTransaction);
				statement.Parameters.Add(new SqlParameter("@sytemId", systemId));
			}
			else if (superStereoTypeId.HasValue)
			{
				query += "WHERE [SuperStereotypeID] = @superid";

				statement = new SqlCommand(query, session.SqlConnection, session.SqlTransaction);
				statement.Parameters.Add(new SqlParameter("@superid", superStereoTypeId));
			}
			else
			{
				throw new NotSupportedException();
			}

			// The rows are collected into a list so that the reader is disposed before callers run
			// further commands on the same connection during the recursion.
			var stereoTypes = new List<StereoTypeInfo>();

			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						var stereoType = new StereoTypeInfo();
						stereoType.StereoTypeId = sqlReader.GetInt64(0);
						stereoType.Name = sqlReader.GetString(1);
						stereoType.UUid = (Guid)sqlReader.GetValue(2);
						stereoType.BuildIn = sqlReader.GetInt64(3) != 0;
						stereoType.Visible = sqlReader.GetBoolean(4);

						if (stereoType.BuildIn)
						{
							stereoType.Key = stereoType.UUid.ToString();
						}
						else
						{
							stereoType.Key = stereoType.Name;
						}

						stereoTypes.Add(stereoType);
					}
				}
			}

			return stereoTypes;
		}

		/// <summary>
		/// Copies one IStereoType row with INSERT ... SELECT from the template. It sets a new id,
		/// version 1, semantic version 0, hierarchy, name, BuildIn, global context kind, super id,
		/// system, and a NULL ParentID, while the remaining columns come from the template. Returns
		/// the new id.
		/// </summary>
		private long CreateGlobalStereoTypeFromSystemStereoType(
			SqlSession session,
			long templateStereoTypeId,
			long globalSuperStereoTypeId,
			string globalHierarchicalSuperStereoTypeId,
			string name,
			bool createUuid,
			long? systemId)
		{
			// Either a fresh uuid parameter or the template's own Uuid column; both callers in
			// this class pass false and keep the template's Uuid.
			var uuid = createUuid ? "@uuid" : "[Uuid]";

			var statement = string.Format("INSERT INTO IStereoType " +
				"([IStereoTypeID], [Version], [SemanticVersion], [HierarchicalSuperStereotypeId], [Name], " +
				"[BuildIn], [Visible], [InStepType], [ObjectiFType], [Rationale], [Selectable], " +
				"[Uuid], [Stub], [ContextKind], [SuperStereotypeID], [ParentAsSystemID], [ParentID]) " +
				"(SELECT @id, @version, @sversion, @hid, @name, @buildin, " +
				"[Visible], [InStepType], [ObjectiFType], " +
				"       [Rationale], [Selectable], {0}, [Stub], @contextkind, @superid, @coresystemid, @parentid " +
				"FROM IStereoType Where IStereoTypeId = @templateStereotypeid)", uuid);

			var newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));

				// A super id of 0 marks a root: id 900 gets hierarchy "900," and a NULL super id;
				// a child 905 under prefix "900," gets "900,905,".
				if (globalSuperStereoTypeId == 0)
				{
					statement1.Parameters.Add(new SqlParameter("@hid", string.Format("{0},", newId)));
					statement1.Parameters.Add(new SqlParameter("@superid", (DBNull.Value)));
				}
				else
				{
					statement1.Parameters.Add(new SqlParameter("@hid", string.Format("{0}{1},", globalHierarchicalSuperStereoTypeId, newId)));
					statement1.Parameters.Add(new SqlParameter("@superid", globalSuperStereoTypeId));
				}

				statement1.Parameters.Add(new SqlParameter("@contextkind", Convert.ToInt32(StereoTypeContextKind.Global)));
				if (createUuid)
				{
					statement1.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
				}
				statement1.Parameters.Add(new SqlParameter("@name", name));

				// With no system id the copy is marked built-in and bound to no system; both
				// callers here pass null.
				if (systemId.HasValue)
				{
					statement1.Parameters.Add(new SqlParameter("@buildin", System.Data.SqlDbType.BigInt));
					statement1.Parameters.Add(new SqlParameter("@coresystemid", systemId.Value));
				}
				else
				{
					statement1.Parameters.Add(new SqlParameter("@buildin", 1));
					statement1.Parameters.Add(new SqlParameter("@coresystemid", DBNull.Value));
				}

				// A NULL ParentID keeps the global copy out of ReadStereotypes' ParentId filter,
				// so a later system's query for roots never returns it.
				statement1.Parameters.Add(new SqlParameter("@parentid", (DBNull.Value)));
				statement1.Parameters.Add(new SqlParameter("@templateStereotypeid", templateStereoTypeId));
				statement1.ExecuteNonQuery();
			}

			return newId;
		}

		private bool StereoTypeSettingsEqual(StereoTypeInfo stereoType1, StereoTypeInfo stereoType2)
		{
			return (stereoType1.Name == stereoType2.Name
				&& stereoType1.BuildIn == stereoType2.BuildIn
				&& stereoType1.Visible == stereoType2.Visible);
		}
		#endregion

		#region Unique IDs

		private void UpgradeUniqueIds(SqlSession session)
		{
			// Table IUniqueIdConfiguration was merged to StereoType. So we have to move the values stored in StaticProperties.
			// StaticProperty-Rows with these keys: IdentifierPattern, IdentitySeed, IdentityIncrement
			// These static properties are saved to new StereoType-->UniqueIdConfiguration.
			// Finallf the UniqueIds must be repaired: Instead of an UniqueIdConfigurationId we have to put a StereoType in the UniqueId.

			CreateUniqueIdSettings(session);
			// Copies into each UniqueId row the ParentID of the root stereotype at the start of
			// its stereotype's hierarchy.
			SetSystemFKeyFromStereoType(session, "UniqueId", "StereoTypeID", "ParentAsSystemID");
			// Same for UniqueIdSettings, including the rows just created by
			// CreateUniqueIdSettings.
			SetSystemFKeyFromStereoType(session, "UniqueIdSettings ", "StereoTypeID","ParentAsSystemID");
			// Deleted only after CreateUniqueIdSettings has read their values.
			DeleteStaticUniqueIdProperties(session);
		}

		// Creates  for all StereoTypes containing IdentifierPattern or IdentitySeed or IdentityIncrement static properties .
		// These static properties are deleted afterwards 
		// Old UniqueIdSettings are replaced and UniqueId's in Instances are repaired, to fill the new references. 
		private void CreateUniqueIdSettings(SqlSession session)
		{            
			// Rows with a NULL value are not read here but are still removed by
			// DeleteStaticUniqueIdProperties.
			var statement = new SqlCommand(" Select [StaticPropertyID], [Name], [ParentID], [ValueAsString] " +
				" From [StaticProperty] " +
				" Where [Name] In ('IdentifierPattern', 'IdentitySeed', 'IdentityIncrement') And [ValueAsString] Is Not Null ",
				session.SqlConnection, session.SqlTransaction);

			// Grouped by owning stereotype, so each stereotype with any of the three properties
			// gets exactly one settings row.
			var staticProperties = new Dictionary<long, List<StaticPropertyInfo>>();
			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						var staticProperty = new StaticPropertyInfo();
						staticProperty.StaticPropertyId = sqlReader.GetInt64(0);
						staticProperty.Name = sqlReader.GetString(1);
						staticProperty.StereoTypeId = sqlReader.GetInt64(2);
						staticProperty.ValueAsString = sqlReader.GetString(3);

						List<StaticPropertyInfo> properties;
						if (!staticProperties.TryGetValue(staticProperty.StereoTypeId, out properties))
						{
							properties = new List<StaticPropertyInfo>();
							staticProperties.Add(staticProperty.StereoTypeId, properties);
						}

						properties.Add(staticProperty);
					}
				}
			}

			foreach (var stereotypeProperties in staticProperties)
			{
				var stereoTypeId = stereotypeProperties.Key;

				// Defaults apply when a property is absent: empty pattern, seed 0, increment 1. A
				// value that fails long.TryParse sets the result to 0, replacing the default.
				// Example: IdentitySeed "100" with no IdentityIncrement gives seed 100 and
				// increment 1.
				var identifierPattern = "";
				long identitySeed = 0;
				long identityIncrement = 1;

				foreach (var property in stereotypeProperties.Value)
				{
					if (property.Name == "IdentifierPattern")
					{
						identifierPattern = property.ValueAsString;
					}
					else if (property.Name == "IdentitySeed")
					{
						long.TryParse(property.ValueAsString, out identitySeed);
					}
					else if (property.Name == "IdentityIncrement")
					{
						long.TryParse(property.ValueAsString, out identityIncrement);
					}
				}

				CreateUniqueIdSetting(session, stereoTypeId, identifierPattern, identitySeed, identityIncrement);
			}
		}

		/// <summary>
		/// Inserts one UniqueIdSettings row with a new generated id, version 1, a fresh uuid and
		/// Stub false.
		/// </summary>
		private void CreateUniqueIdSetting(SqlSession session, long stereoTypeId, string identifierPattern, long identitySeed, long identityIncrement)
		{
			var statement = "INSERT INTO UniqueIdSettings ([UniqueIdSettingsID], [Version], [SemanticVersion], " +
				" [StereoTypeID], [IdentifierPattern], [IdentitySeed], [IdentityIncrement], [Uuid], [Stub]) " +
				" VALUES (@id, @version, @sversion, @stereotypeid, @pattern, @seed, @increment, @uuid, @stub)";

			long newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));
				statement1.Parameters.Add(new SqlParameter("@stereotypeid", stereoTypeId));
				statement1.Parameters.Add(new SqlParameter("@pattern", identifierPattern));
				statement1.Parameters.Add(new SqlParameter("@seed", identitySeed));
				statement1.Parameters.Add(new SqlParameter("@increment", identityIncrement));
				statement1.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
				statement1.Parameters.Add(new SqlParameter("@stub", false));
				statement1.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Correlated update with no WHERE: every row of the table gets the ParentID of the root
		/// stereotype named by the first entry of its own stereotype's
		/// HierarchicalSuperStereotypeId, and rows for which no root is found get NULL.
		/// </summary>
		private void SetSystemFKeyFromStereoType(SqlSession session, string tableName, string stereoTypeIdColumn, string systemIdColumn)
		{
			var statement = new SqlCommand(
				string.Format("Update [{0}] Set [{2}] = " +
				" ( Select root.[ParentID] " +
				"   From [IStereoType] root " +
				"   Where root.[IStereoTypeID] = " +
				"      (Select Left(uniqueidstereotype.[HierarchicalSuperStereotypeId], " +
				"                    CharIndex(',', uniqueidstereotype.[HierarchicalSuperStereotypeId]) - 1) " +
				"       From [IStereoType] uniqueidstereotype " +
				"       Where uniqueidstereotype.[IStereoTypeID] = [{0}].[{1}] " +
				"      ) " +
				" ) ", tableName, stereoTypeIdColumn, systemIdColumn
				), session.SqlConnection, session.SqlTransaction);

			DatabaseActions.ExecuteNonQuery(statement, string.Format("Could not set system attributes for table '{0}'", tableName));
		}

		/// <summary>
		/// Removes all three names regardless of value, including the NULL-valued rows that
		/// CreateUniqueIdSettings skipped.
		/// </summary>
		private void DeleteStaticUniqueIdProperties(SqlSession session)
		{
			var statement =
				" Delete From [StaticProperty] " +
				" Where [Name] In ('IdentifierPattern', 'IdentitySeed', 'IdentityIncrement') ";

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not delete entities from table '{0}'", "StaticProperty"));
		}
		#endregion

		#region StaticProperties

		/// <summary>
		/// Reads every static property and acts only on those whose owner was merged. They are
		/// keyed by "globalId,name": the first under a key is kept, a later one with the same value
		/// is marked as a duplicate, and one with a different value gets a numbered name. The kept
		/// ones are then copied under the global stereotype and all originals are deleted.
		/// </summary>
		private void MergeStaticProperties(SqlSession session)
		{
			var statement = new SqlCommand(
				"SELECT [StaticPropertyID], [Name], [ParentID], [ValueAsString] " +
				"FROM [StaticProperty] ",
				session.SqlConnection,
				session.SqlTransaction);

			var propertiesToDelete = new List<StaticPropertyInfo>();
			var mergedProperties = new Dictionary<string, StaticPropertyInfo>();
			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						var propertyInfo = new StaticPropertyInfo();
						propertyInfo.StaticPropertyId = sqlReader.GetInt64(0);
						propertyInfo.Name = sqlReader.GetString(1);
						propertyInfo.StereoTypeId = sqlReader.GetInt64(2);
						propertyInfo.ValueAsString = sqlReader.GetString(3);

						long newStereoTypeId;
						if (_globalStereoTypeIdsByPrevId.TryGetValue(propertyInfo.StereoTypeId, out newStereoTypeId))
						{
							// Example: global stereotype 900 and Name "Color" give the key
							// "900,Color".
							var mergeKey = string.Format("{0},{1}", newStereoTypeId, propertyInfo.Name);
							// It could be 1,Name or 1,Name1 (UserDefined)
							StaticPropertyInfo existentStaticProperty;
							if (!mergedProperties.TryGetValue(mergeKey, out existentStaticProperty))
							{
								mergedProperties.Add(mergeKey, propertyInfo); // New property. Static properties for specific ParentId/Name/ParentStereoTypeId should be unique.
							}
							else if (existentStaticProperty.ValueAsString == propertyInfo.ValueAsString)
							{
								propertiesToDelete.Add(propertyInfo); // Duplicate to remove, but Older static properties will be removed at the end of this method.
							}
							else
							{
								// Example: "900,Color" already holds a different value, so
								// "Color1" is tried, then "Color2", until the key "900,ColorN" is
								// free.
								var num = 0L;
								string newName;
								do
								{
									num++;
									newName = propertyInfo.Name + num.ToString();
									mergeKey = string.Format("{0},{1}", newStereoTypeId, newName);
								} while (mergedProperties.ContainsKey(mergeKey));

								propertyInfo.NewName = newName;
								mergedProperties.Add(mergeKey, propertyInfo); // Copy propertyInfo and make it unique.
							}
						}
					}
				}
			}

			// The copies are made first because each insert selects its values from the original
			// row; after that, duplicates and originals are removed, leaving only the copies on
			// global stereotypes.
			CreateNewStaticProperties(session, mergedProperties.Values.ToList());
			DeleteStaticProperties(session, propertiesToDelete); // Duplicates
			DeleteStaticProperties(session, mergedProperties.Values.ToList()); // Properties to merge.
		}

		/// <summary>
		/// Each kept property is copied under the global id of its old owner; every entry passed
		/// here has a mapped owner, because MergeStaticProperties added only those.
		/// </summary>
		private void CreateNewStaticProperties(SqlSession session, List<StaticPropertyInfo> properties)
		{
			foreach (var sp in properties)
			{
				long newStereoTypeId;
				if (_globalStereoTypeIdsByPrevId.TryGetValue(sp.StereoTypeId, out newStereoTypeId))
				{
					CreateStaticPropertyFromTemplate(session, sp.StaticPropertyId, newStereoTypeId, sp.NewName);
				}
			}
		}

		private long CreateStaticPropertyFromTemplate(SqlSession session, long templateStaticPropertyId, long newStereoTypeId, string newName)
		{
			// Copies the template row under the new parent. A blank NewName keeps the template's
			// Name and Uuid, otherwise the new name and a fresh uuid are used.
			var statement = string.Format(
				"INSERT INTO StaticProperty ([StaticPropertyID], [Version], [SemanticVersion], [Name], " +
				"[ValueAsString], [Uuid], [Stub], [IsHidden], [IsBuildIn], [IsFormat], [ParentID]) " +
				"(SELECT @id, @version, @sversion, " + (string.IsNullOrWhiteSpace(newName) ? "[Name]" : "@name") + ",[ValueAsString]," + (string.IsNullOrWhiteSpace(newName) ? "[Uuid]" : "@uuid") + ",[Stub],[IsHidden], [IsBuildIn], [IsFormat], @parentid " +
				"FROM StaticProperty Where StaticPropertyID = @templateid)");

			var newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));
				statement1.Parameters.Add(new SqlParameter("@parentid", newStereoTypeId));
				statement1.Parameters.Add(new SqlParameter("@templateid", templateStaticPropertyId));
				if (!string.IsNullOrWhiteSpace(newName))
				{
					statement1.Parameters.Add(new SqlParameter("@name", newName));
					statement1.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
				}
				statement1.ExecuteNonQuery();
			}

			return newId;
		}

		private void DeleteStaticProperties(SqlSession session, List<StaticPropertyInfo> propertiesToDelete)
		{
			if (propertiesToDelete.Count == 0)
			{
				return;
			}

			var statement =
				" DELETE FROM [StaticProperty] " +
				" WHERE " +
				BuildValueListForSqlInClause("StaticPropertyID", propertiesToDelete.Select(p => p.StaticPropertyId).ToList());

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not delete entities from table '{0}'", "StaticProperty"));
		}
		#endregion

		#region Description Templates

		/// <summary>
		/// Keeps at most one description template per global stereotype: the first one read for
		/// each global id stays, later ones are deleted, and the rest are then repointed. Templates
		/// of unmerged stereotypes are not touched.
		/// </summary>
		private void MergeDescriptionTemplates(SqlSession session)
		{
			var statement = new SqlCommand(
				"SELECT [DescriptionTemplateID], [StereoTypeID] " +
				"FROM [DescriptionTemplate] ",
				session.SqlConnection,
				session.SqlTransaction);

			var descriptionTemplateIdsToDelete = new List<long>();

			var newStereoTypeIds = new List<long>();

			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						long prevDescriptionTemplateId = sqlReader.GetInt64(0);
						long prevStereoTypeId = sqlReader.GetInt64(1);

						long newStereoTypeId;
						if (_globalStereoTypeIdsByPrevId.TryGetValue(prevStereoTypeId, out newStereoTypeId))
						{
							if (newStereoTypeIds.Contains(newStereoTypeId))
							{
								descriptionTemplateIdsToDelete.Add(prevDescriptionTemplateId);
							}
							else
							{
								newStereoTypeIds.Add(newStereoTypeId);
							}
						}
					}
				}
			}

			DeleteDescriptionTemplates(session, descriptionTemplateIdsToDelete);
			// Runs after the deletion so that the removed templates are not versioned or
			// rewritten.
			UpdateFKeyReferencesInTable(session, "DescriptionTemplate", "DescriptionTemplateID", "StereoTypeID", _globalStereoTypeIdsByPrevId, true, false);
		}

		private void DeleteDescriptionTemplates(SqlSession session, List<long> descriptionTemplateIds)
		{
			if (descriptionTemplateIds.Count == 0)
			{
				return;
			}

			var statement =
				" DELETE FROM [DescriptionTemplate] " +
				" WHERE " +
				BuildValueListForSqlInClause("DescriptionTemplateID", descriptionTemplateIds);

			DatabaseActions.ExecuteNonQuery(
				new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not delete entities from table '{0}'", "DescriptionTemplate"));
		}
		#endregion


		private void SetBuildInFlagForStereoTypes(SqlSession session)
		{
			SetBuildInFlagForStereoTypes(session, false);
			SetBuildInFlagForStereoTypes(session, true);
		}

		/// <summary>
		/// Sets BuildIn to 1 where ObjectiFType or InStepType has more than one character after
		/// trimming; NULL columns do not match, and existing flags are never cleared.
		/// </summary>
		private void SetBuildInFlagForStereoTypes(SqlSession session, bool updateRevisionTable)
		{
			var statement =
				string.Format("Update [{0}] " +
				" Set [BuildIn] = 1 Where Len(LTrim([ObjectiFType])) > 1 Or Len(LTrim([InStepType])) > 1",
				updateRevisionTable ? "IStereoTypeRevision" : "IStereoType");

			DatabaseActions.ExecuteNonQuery(new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not update buildin flag for SteroTypes"));
		}

		/// <summary>
		/// Depends on SetBuildInFlagForStereoTypes having run first, since it selects property type
		/// revisions by their parent revision's BuildIn flag.
		/// </summary>
		private void SetBuildInFlagForPropertyTypesOfBuildInStereoTypes(SqlSession session)
		{
			var statement =
				" Update [IPropertyTypeRevision] " +
				" Set [IsBuildIn] = 1 Where [ParentID] In (Select Distinct [IStereoTypeID] From [IStereoTypeRevision] Where [BuildIn] = 1)";

			DatabaseActions.ExecuteNonQuery(new SqlCommand(statement, session.SqlConnection, session.SqlTransaction),
				string.Format("Could not update buildin flag for PropertyTypes"));
		}


		private void RepairStereoTypeUuids(SqlSession session)
		{
			// Don't change these uuids. These changes were made to the source database in order to
			// unify the databases so that they can be merged as well. Laters the Uuid's become
			// constant
			RepairStereoTypeUuid(session, "Document", "Ixtevo.Objectif.Components.EntityComponent.Entities.Document", "cc54d9b8-06a0-4e0e-b35a-2e32ce945770");
			RepairStereoTypeUuid(session, "DocumentTemplate", "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", "798f6b05-fcfd-4202-a864-202285d029ce");
			RepairStereoTypeUuid(session, "StateMachine", "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine", "7a67b453-a096-41b4-93c7-d991222457bf");
			RepairStereoTypeUuid(session, "ContextElementRelationship", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship", "c43aade1-6844-4d14-8de4-e7c70b100113");
			RepairStereoTypeUuid(session, "ContextRuleApplication", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication", "3598d2b8-7db4-43df-808d-789590669835");
		}

		/// <summary>
		/// Applies the same uuid to the live table and the revision table.
		/// </summary>
		private void RepairStereoTypeUuid(SqlSession session, string stereoTypeName, string objectiFType, string uuid)
		{
			RepairStereoTypeUuid(session, stereoTypeName, objectiFType, uuid, false);
			RepairStereoTypeUuid(session, stereoTypeName, objectiFType, uuid, true);
		}

		/// <summary>
		/// Only rows matching both Name and ObjectiFType get the uuid; other rows are unchanged.
		/// </summary>
		private void RepairStereoTypeUuid(SqlSession session, string stereoTypeName, string objectiFType, string uuid, bool updateRevisionTable)
		{
			var statement =
				string.Format(
					" Update [{0}] ",
					updateRevisionTable ? "IStereoTypeRevision" : "IStereoType")
				+ " Set [Uuid] = @uuid "
				+ " Where [Name] = @name And [ObjectiFType] = @objectiFType";

			var query = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction);
			query.Parameters.AddWithValue("@uuid", Guid.Parse(uuid));
			query.Parameters.AddWithValue("@name", stereoTypeName);
			query.Parameters.AddWithValue("@objectiFType", objectiFType);

			DatabaseActions.ExecuteNonQuery(query,
				string.Format("Could not update stereotype uuids"));
		}


		#region PropertyTypes

		/// <summary>
		/// Visits every global stereotype created or reused across all systems, once each.
		/// </summary>
		private void MergePropertyTypesForGlobalStereoTypes(SqlSession session)
		{
			foreach (var item in _globalStereoTypesByHierarchicalKeyPath)
			{
				MergeStereoTypePropertyTypes(session, item.Value.StereoTypeId);
			}
		}

		/// <summary>
		/// Reverse lookup by linear scan: returns every old id, from any system, that was merged
		/// into the given global id.
		/// </summary>
		private List<long> GetPrevStereoTypeIdsByNewId(long newStereoTypeId)
		{
			var prevStereoTypeIds = new List<long>();

			foreach (var idPair in _globalStereoTypeIdsByPrevId)
			{
				if (idPair.Value == newStereoTypeId)
				{
					prevStereoTypeIds.Add(idPair.Key);
				}
			}

			return prevStereoTypeIds;
		}

		/// <summary>
		/// Reads the property types of all old stereotypes merged into one global stereotype. The
		/// LEFT JOINs attach the default IProperty (PropertyTypeWhereIAmDefaultID) and its enum
		/// value, so a property type without a default still yields a row with NULL default
		/// columns.
		/// </summary>
		private List<PropertyTypeInfo> ReadPropertyTypes(SqlSession session, long stereoTypeId)
		{
			var statement = new SqlCommand(
				" SELECT [IPropertyType].[IPropertyTypeID],[IPropertyType].[EntityTypeName],[IPropertyType].[Name],[IPropertyType].[Type], " +
				"       [IPropertyType].[IsHidden],[IPropertyType].[IsBuildIn],[IPropertyType].[Cardinality],  " +
				"       [IPropertyType].[ByteArrayFormat],[IPropertyType].[LargeTextFormat], " +
				"       [IEnumPropertyTypeValue].[Name],[IProperty].[ValueAsString],[IProperty].[ValueAsBool],[IProperty].[ValueAsLong], " +
				"       [IProperty].[ValueAsDateTime],[IProperty].[ValueAsByteArray], " +
				"       [IProperty].[ValueAsByteArrayName],[IProperty].[ValueAsReferenceID],  " +
			    "       [IEnumPropertyTypeValue].[IEnumPropertyTypeValueID],  " +
				"       [IProperty].[IPropertyID] " +
				" FROM [IPropertyType] " +
				" LEFT JOIN [IProperty] ON [IPropertyType].IPropertyTypeID = [IProperty].PropertyTypeWhereIAmDefaultID " +
				" LEFT JOIN [IEnumPropertyTypeValue] ON [IProperty].ValueAsEnumValueID = [IEnumPropertyTypeValue].IEnumPropertyTypeValueID " +
				" WHERE " +
				BuildValueListForSqlInClause("[IPropertyType].[ParentID]", GetPrevStereoTypeIdsByNewId(stereoTypeId)),
				session.SqlConnection,
				session.SqlTransaction);

			var propertyTypes = new List<PropertyTypeInfo>();

			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						var propertyType = new PropertyTypeInfo();
						propertyType.PropertyTypeID = sqlReader.GetInt64(0);
						propertyType.EntityTypeName = sqlReader.GetString(1);
						propertyType.Name = sqlReader.GetString(2);
						propertyType.Type = sqlReader.GetInt32(3);
						propertyType.IsHidden = sqlReader.GetBoolean(4);
						propertyType.IsBuildIn = sqlReader.GetBoolean(5);             
						propertyType.Cardinality = sqlReader.GetInt32(6);             
						propertyType.ByteArrayFormat = sqlReader.GetInt32(7);
						propertyType.LargeTextFormat = sqlReader.GetInt32(8);
						propertyType.DefaultValue = null;

						// DefaultValue takes the first non-null column in the order enum name,
						// string, bool, long, date, byte array, byte array name, reference; a
						// default with only ValueAsLong 5 yields "5".
						if (!sqlReader.IsDBNull(9))
						{
							// Enum
							propertyType.DefaultValue = sqlReader.GetString(9);
						}
						else if (!sqlReader.IsDBNull(10))
						{
							// String
							propertyType.DefaultValue = sqlReader.GetString(10);
						}
						else if (!sqlReader.IsDBNull(11))
						{
							// Bool
							propertyType.DefaultValue = sqlReader.GetBoolean(11).ToString();
						}
						else if (!sqlReader.IsDBNull(12))
						{
							// Long
							propertyType.DefaultValue = sqlReader.GetInt64(12).ToString();
						}
						else if (!sqlReader.IsDBNull(13))
						{
							// DateTime
							propertyType.DefaultValue = sqlReader.GetDateTime(13).ToString();
						}
						else if (!sqlReader.IsDBNull(14))
						{
							// ByteArray
							propertyType.DefaultValue = sqlReader.GetValue(14).ToString();
						}
						else if (!sqlReader.IsDBNull(15))
						{
							// ByteArrayName
							propertyType.DefaultValue = sqlReader.GetString(15);
						}
						else if (!sqlReader.IsDBNull(16))
						{
							// ReferenceId
							propertyType.DefaultValue = sqlReader.GetInt64(16).ToString();
						}

						// EnumPropertyType
						if (!sqlReader.IsDBNull(17))
						{
							// 0 stands for "no enum default"; CreateDefaultValue tests for it.
							propertyType.DefaultEnumValueID = sqlReader.GetInt64(17);
						}
						else
						{
							propertyType.DefaultEnumValueID = 0;
						}

						// DefaultPropertyValue
						if (!sqlReader.IsDBNull(18))
						{
							propertyType.DefaultPropertyValueID = sqlReader.GetInt64(18);
						}
						else
						{
							propertyType.DefaultPropertyValueID = 0;
						}

						propertyTypes.Add(propertyType);
					}
				}
			}

			// read enum property type values for enum property types
			foreach (var propertyType in propertyTypes)
			{
				// Only enum property types get EnumValues; they are needed by
				// TryMergePropertyTypeEnumValue and by the copy in
				// InsertNewPropertyTypeForSystemPropertyType.
				if (propertyType.EntityTypeName == "IEnumPropertyType")
				{
					ReadEnumPropertyTypeValues(session, propertyType);
				}
			}

			return propertyTypes;
		}

		private void ReadEnumPropertyTypeValues(SqlSession session, PropertyTypeInfo propertyTypeInfo)
		{
			var statement = new SqlCommand(
				"SELECT [IEnumPropertyTypeValueID],[Name]" +
				"FROM [IEnumPropertyTypeValue] " +
				"WHERE [ParentID] = @propertytypeid",
				session.SqlConnection,
				session.SqlTransaction);

			statement.Parameters.Add(new SqlParameter("@propertytypeid", propertyTypeInfo.PropertyTypeID));

			// The dictionary is created even when no values exist, so an enum type without values
			// has a count of 0.
			propertyTypeInfo.EnumValues = new Dictionary<string, EnumPropertyTypeValueInfo>();

			using (var sqlReader = statement.ExecuteReader())
			{
				if (sqlReader.HasRows)
				{
					while (sqlReader.Read())
					{
						var enumValue = new EnumPropertyTypeValueInfo();
						enumValue.EnumPropertyTypeValueID = sqlReader.GetInt64(0);
						enumValue.Name = sqlReader.GetString(1);

						// Keyed by name, so two values with the same name under one property type
						// make Dictionary.Add throw.
						propertyTypeInfo.EnumValues.Add(enumValue.Name, enumValue);
					}
				}
			}
		}

		/// <summary>
		/// Within one global stereotype, the first property type with each name is copied. A later
		/// one with that name is mapped onto the copy if its settings match and, for enums, its
		/// value names match; otherwise it is copied under a numbered name. Example: "Size" from
		/// system 1 is copied; an equal "Size" from system 2 is mapped; a different one becomes
		/// "Size1".
		/// </summary>
		private void MergeStereoTypePropertyTypes(SqlSession session, long stereoTypeId)
		{
			// A new map per global stereotype, so property types under different global
			// stereotypes never merge with each other.
			var globalPropertyTypesByName = new Dictionary<string, PropertyTypeInfo>(); // Helps to find a global Property with the same name

			foreach (var propertyTypeInfo in ReadPropertyTypes(session, stereoTypeId))
			{
				PropertyTypeInfo globalPropertyType;
				if (!globalPropertyTypesByName.TryGetValue(propertyTypeInfo.Name, out globalPropertyType))
				{
					InsertNewPropertyTypeForSystemPropertyType(session, propertyTypeInfo, stereoTypeId, null);
					globalPropertyTypesByName.Add(propertyTypeInfo.Name, propertyTypeInfo);
				}
				else
				{
					Dictionary<long, long> newEnumValueIdsByPrevId = null;
					bool createNewPropertyType = true;

					// Only the entry stored under the original name is compared; renamed copies
					// such as "Size1" are never merge targets.
					if (PropertyTypeSettingsEqual(globalPropertyType, propertyTypeInfo))
					{
						// same property type and same enum value will be mapped
						if (globalPropertyType.EntityTypeName == "IEnumPropertyType")
						{
							if (TryMergePropertyTypeEnumValue(globalPropertyType, propertyTypeInfo, out newEnumValueIdsByPrevId))
							{
								createNewPropertyType = false;
							}
						}
						else
						{
							// same property type without enum value will be mapped
							createNewPropertyType = false;
						}
					}

					if (!createNewPropertyType)
					{
						// property type settings are equal, we can just map the corresponding entities to the merged entities
						_globalPropertyTypeIdsByPrevId.Add(propertyTypeInfo.PropertyTypeID, globalPropertyType.NewPropertyTypeID);

						if (newEnumValueIdsByPrevId != null)
						{
							foreach (var idPair in newEnumValueIdsByPrevId)
							{
								_globalPropertyTypeValueIdsByPrevId.Add(idPair.Key, idPair.Value);
							}
						}
					}
					else
					{
						// property types are different, we have to create a new one with an unique name
						var num = 0L;
						string newName;
						// Example: "Size" and "Size1" are taken, so num reaches 2 and the copy is
						// named "Size2".
						do
						{
							num++;
							newName = propertyTypeInfo.Name + num.ToString();
						} while (globalPropertyTypesByName.ContainsKey(newName));

						InsertNewPropertyTypeForSystemPropertyType(session, propertyTypeInfo, stereoTypeId, newName);

						// Registered under the new name so that later numbering skips it.
						globalPropertyTypesByName.Add(newName, propertyTypeInfo);
					}
				}
			}
		}

		/// <summary>
		/// Copies the row under the global stereotype and records the mapping. For enum types it
		/// also adds the IEnumPropertyType row and copies each value, and finally it copies the
		/// default if one exists.
		/// </summary>
		private void InsertNewPropertyTypeForSystemPropertyType(SqlSession session, PropertyTypeInfo propertyType, long newParentStereoTypeId, string newName)
		{
			// create property type for global stereotype
			var newId = CreatePropertyTypeFromSystemPropertyType(session, propertyType.PropertyTypeID, newParentStereoTypeId, newName);
			_globalPropertyTypeIdsByPrevId.Add(propertyType.PropertyTypeID, newId);
			propertyType.NewPropertyTypeID = newId;

			var newEnumValueIdsByPrevId = new Dictionary<long, long>();
			if (propertyType.EntityTypeName == "IEnumPropertyType")
			{
				// create enum propertyType and enum values for global stereotype
				CreateEnumPropertyType(session, newId);

				foreach (var enumValueItem in propertyType.EnumValues)
				{
					var newEnumValueId = CreatePropertyTypeValueFromTemplate(session, enumValueItem.Value.EnumPropertyTypeValueID, newId);
					newEnumValueIdsByPrevId.Add(enumValueItem.Value.EnumPropertyTypeValueID, newEnumValueId);
					enumValueItem.Value.NewEnumPropertyTypeValueID = newEnumValueId;
					_globalPropertyTypeValueIdsByPrevId.Add(enumValueItem.Value.EnumPropertyTypeValueID, newEnumValueId);
				}
			}

			// create default Value if required
			if (propertyType.DefaultPropertyValueID != 0)
			{
				// Runs after the enum values are copied, so the default's enum value can be
				// translated through newEnumValueIdsByPrevId.
				CreateDefaultValue(session, propertyType, propertyType.DefaultPropertyValueID, newEnumValueIdsByPrevId, newId);
			}
		}

		/// <summary>
		/// Copies the template default IProperty, replacing its id, versions and enum value,
		/// setting both PropertyTypeID and PropertyTypeWhereIAmDefaultID to the new property type,
		/// and clearing ParentID; the other value columns and the Uuid are copied.
		/// </summary>
		private long CreateDefaultValue(SqlSession session, PropertyTypeInfo propertyType, long templatePropertyId, Dictionary<long, long> newEnumValueIdsByPrevId, long newPropertyTypeId)
		{
			string cmdSql = string.Format(
				"INSERT INTO IProperty " +
				"([IPropertyID],[Version],[SemanticVersion],[ValueAsString],[ValueAsBool],[ValueAsLong],[Uuid], " +
				" [Stub],[ValueAsDateTime],[ValueAsByteArray],[ValueAsByteArrayName],[ValueAsReferenceID], " +
				" [ValueAsEnumValueID],[PropertyTypeID],[ParentID],[PropertyTypeWhereIAmDefaultID] ) " +
				"(SELECT @id, @version, @sversion," +
				"[ValueAsString],[ValueAsBool],[ValueAsLong],[Uuid], " +
				" [Stub],[ValueAsDateTime],[ValueAsByteArray],[ValueAsByteArrayName],[ValueAsReferenceID], " +
				" @enumValueId,@propertyTypeID,@parentId, @propertyTypeWhereIAmDefaultId " +
				" FROM IProperty Where [IPropertyID] = @templatePropertyId)");

			var newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(cmdSql, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));

				if (propertyType.DefaultEnumValueID != 0)
				{
					// The default's enum value must be one of this property type's copied values,
					// otherwise the indexer throws KeyNotFoundException.
					statement1.Parameters.Add(new SqlParameter("@enumValueId", newEnumValueIdsByPrevId[propertyType.DefaultEnumValueID]));
				}
				else
				{
					statement1.Parameters.Add(new SqlParameter("@enumValueId", DBNull.Value));
				}

				statement1.Parameters.Add(new SqlParameter("@propertyTypeID", newPropertyTypeId));
				statement1.Parameters.Add(new SqlParameter("@parentId", DBNull.Value));
				statement1.Parameters.Add(new SqlParameter("@propertyTypeWhereIAmDefaultId", newPropertyTypeId));
				statement1.Parameters.Add(new SqlParameter("@templatePropertyId", templatePropertyId));

				statement1.ExecuteNonQuery();
			}

			return newId;
		}

		/// <summary>
		/// Adds the IEnumPropertyType row under the same id as the new IPropertyType row; the old
		/// rows of this table are later deleted by that shared id.
		/// </summary>
		private void CreateEnumPropertyType(SqlSession session, long propertyTypeId)
		{
			var statement = "INSERT INTO IEnumPropertyType (IEnumPropertyTypeID) VALUES (@id)";

			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", propertyTypeId));
				statement1.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Copies an IPropertyType row under the global stereotype with IsBuildIn set to true; a
		/// blank newName keeps the template's Name and Uuid, otherwise the new name and a fresh
		/// uuid are used.
		/// </summary>
		private long CreatePropertyTypeFromSystemPropertyType(SqlSession session, long templatePropertyTypeId, long newParentStereoTypeId, string newName)
		{
			var statement = string.Format(
				"INSERT INTO IPropertyType " +
				"([IPropertyTypeID],[Version],[SemanticVersion],[EntityTypeName],[Name],[Type],[IsHidden],[IsBuildIn], " +
				"[Cardinality],[Uuid],[Stub],[ByteArrayFormat],[LargeTextFormat],[ParentID]) " +
				"(SELECT @id, @version, @sversion, [EntityTypeName]," + (string.IsNullOrWhiteSpace(newName) ? "[Name]" : "@name") + " ,[Type],[IsHidden],@buildin, [Cardinality]," + (string.IsNullOrWhiteSpace(newName) ? "[Uuid]" : "@uuid") + " ,[Stub],[ByteArrayFormat],[LargeTextFormat], @parentid " +
				"FROM IPropertyType Where IPropertyTypeID = @templatePropertyTypeid)");

			var newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));
				statement1.Parameters.Add(new SqlParameter("@parentid", newParentStereoTypeId));
				statement1.Parameters.Add(new SqlParameter("@templatePropertyTypeid", templatePropertyTypeId));
				statement1.Parameters.Add(new SqlParameter("@buildin", true));
				if (!string.IsNullOrWhiteSpace(newName))
				{
					statement1.Parameters.Add(new SqlParameter("@name", newName));
					statement1.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
				}
				statement1.ExecuteNonQuery();
			}

			return newId;
		}

		/// <summary>
		/// Copies an enum value, keeping its Name and Uuid, under the new property type.
		/// </summary>
		private long CreatePropertyTypeValueFromTemplate(SqlSession session, long templatePropertyTypeValueId, long newParentPropertyTypeId)
		{
			var statement = string.Format(
				"INSERT INTO IEnumPropertyTypeValue " +
				"([IEnumPropertyTypeValueID],[Version],[SemanticVersion], " +
				"[Name],[Uuid],[Stub],[ParentID]) " +
				"(SELECT @id, @version, @sversion, " +
				"[Name],[Uuid],[Stub], @parentid " +
				"FROM IEnumPropertyTypeValue Where IEnumPropertyTypeValueID = @templateid)");

			var newId = NHibernateHiLoGenerator.Generate(session);
			using (var statement1 = new SqlCommand(statement, session.SqlConnection, session.SqlTransaction))
			{
				statement1.Parameters.Add(new SqlParameter("@id", newId));
				statement1.Parameters.Add(new SqlParameter("@version", 1));
				statement1.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));
				statement1.Parameters.Add(new SqlParameter("@parentid", newParentPropertyTypeId));
				statement1.Parameters.Add(new SqlParameter("@templateid", templatePropertyTypeValueId));
				statement1.ExecuteNonQuery();
			}

			return newId;
		}

		/// <summary>
		/// Callers only compare entries found by the same name, so the Name check always holds
		/// there; a difference in any other listed field, including the default text, makes the
		/// types unequal.
		/// </summary>
		private bool PropertyTypeSettingsEqual(PropertyTypeInfo propertyType1, PropertyTypeInfo propertyType2)
		{
			return (
				propertyType1.EntityTypeName == propertyType2.EntityTypeName
				&& propertyType1.Name == propertyType2.Name
				&& propertyType1.Type == propertyType2.Type
				&& propertyType1.IsHidden == propertyType2.IsHidden
				&& propertyType1.IsBuildIn == propertyType2.IsBuildIn
				&& propertyType1.Cardinality == propertyType2.Cardinality
				&& propertyType1.ByteArrayFormat == propertyType2.ByteArrayFormat
				&& propertyType1.LargeTextFormat == propertyType2.LargeTextFormat
				&& propertyType1.DefaultValue == propertyType2.DefaultValue);
		}

		/// <summary>
		/// Succeeds only if both sides have the same number of values and every global value name
		/// exists on the other side; with unique names this pairs them one-to-one. Example: {Low,
		/// High} against {High, Low} maps both; {Low, Mid} returns false. The output may be partly
		/// filled on false, and the caller then ignores it.
		/// </summary>
		private bool TryMergePropertyTypeEnumValue(PropertyTypeInfo newGlobalPropertyType, PropertyTypeInfo propertyTypeToMerge, out Dictionary<long, long> propertyTypeValueIdsByPrevId)
		{
			propertyTypeValueIdsByPrevId = new Dictionary<long, long>();

			// if the count of enum values differs, the global enum values
			// could not be mapped, so just return false 
			if (newGlobalPropertyType.EnumValues.Count != propertyTypeToMerge.EnumValues.Count)
			{
				return false;
			}

			foreach (var globalEnumValue in newGlobalPropertyType.EnumValues.Values)
			{
				EnumPropertyTypeValueInfo enumValueToMerge;
				if (propertyTypeToMerge.EnumValues.TryGetValue(globalEnumValue.Name, out enumValueToMerge))
				{
					// the enum value to merge contains a mapping to the corresponding global enum value
					propertyTypeValueIdsByPrevId.Add(enumValueToMerge.EnumPropertyTypeValueID, globalEnumValue.NewEnumPropertyTypeValueID);
				}
				else
				{
					// enum value wasn't found we have to create a new global propertyType, return false
					return false;
				}
			}

			// we found a global enum value for each enum value to merge
			return true;
		}

		/// <summary>
		/// Property type keys are rewritten with version increments; the enum value keys in
		/// IProperty are rewritten last, without them.
		/// </summary>
		private void UpdatePropertyTypeReferences(SqlSession session)
		{
			// Only update references to property types. References are updated in the order defined in GlobalFKeyDependencyManager
			UpdateFKeyReferencesInTable(session, "IProperty", "IPropertyID", "PropertyTypeID", _globalPropertyTypeIdsByPrevId, true, false);
			UpdateFKeyReferencesInTable(session, "ProfilePropertyType", "ProfilePropertyTypeID", "PropertyTypeID", _globalPropertyTypeIdsByPrevId, true, false);
			UpdateFKeyReferencesInTable(session, "CustomizedViewAttribute", "CustomizedViewAttributeID", "StereoTypePropertyTypeID", _globalPropertyTypeIdsByPrevId, true, false);
			UpdateFKeyReferencesInTable(session, "IProperty", "IPropertyID", "ValueAsEnumValueID", _globalPropertyTypeValueIdsByPrevId, false, false);
		}

		/// <summary>
		/// Dependents are deleted before the rows they reference: defaults, then enum values, then
		/// enum subtype rows, then property types. The old defaults are still found by
		/// PropertyTypeWhereIAmDefaultID because UpdatePropertyTypeReferences rewrote only
		/// PropertyTypeID.
		/// </summary>
		private void DeleteUnusedPropertyTypesAndEnumValues(SqlSession session)
		{
			DeleteEntities(session, "IProperty", "PropertyTypeWhereIAmDefaultID", _globalPropertyTypeIdsByPrevId.Keys.ToList());
			DeleteEntities(session, "IEnumPropertyTypeValue", "ParentID", _globalPropertyTypeIdsByPrevId.Keys.ToList());
			DeleteEntities(session, "IEnumPropertyType", "IEnumPropertyTypeID", _globalPropertyTypeIdsByPrevId.Keys.ToList());
			DeleteEntities(session, "IPropertyType", "IPropertyTypeID", _globalPropertyTypeIdsByPrevId.Keys.ToList());
		}

		#endregion

		/// <summary>
		/// Copy the entries of IStereoType.StateMachineID to StereoTypeBehaviour.StateMachineID in Global Database
		/// </summary>
		private void UpgradeStateMachines(SqlSession session)
		{
			// Reads the stereotype/state machine pairs before DropOldStereoTypeColumns removes the
			// StateMachineID column.
			FillStereoTypeBehaviourTable(session, GetStereoTypeIdStateMachineIdSet(session));
		}

		/// <summary>
		/// Insert all StereoTypeID StateMachineID data
		/// </summary>
		private void FillStereoTypeBehaviourTable(SqlSession session, IEnumerable<StereoTypeIdStateMachineIdSet> ids)
		{
			NHibernateHiLoGenerator.Initialize();

			foreach (var set in ids)
			{
				// Each pair gets one new StereoTypeBehaviour row with version 1, a fresh uuid
				// passed as text, and Stub false.
				var newId = NHibernateHiLoGenerator.Generate(session);

				var insertSql = new SqlCommand("insert into StereoTypeBehaviour ([StereoTypeBehaviourID], [Version], [SemanticVersion], [Uuid], [Stub], [StereoTypeID], [StateMachineID]) values (@id, @version, @semanticversion, @uuid, @stub, @stereotypeid, @statemachineid)", session.SqlConnection, session.SqlTransaction)
				{
					Parameters =
					{
						new System.Data.SqlClient.SqlParameter("@id", newId),
						new System.Data.SqlClient.SqlParameter("@version", (1)),
						new System.Data.SqlClient.SqlParameter("@semanticversion", Convert.ToInt32(0))
					}
				};
				insertSql.Parameters.Add(new System.Data.SqlClient.SqlParameter("@uuid", Guid.NewGuid().ToString()));
				insertSql.Parameters.Add(new System.Data.SqlClient.SqlParameter("@stub", false));

				insertSql.Parameters.Add(new System.Data.SqlClient.SqlParameter("@statemachineid", set.StateMachineId));

				long newStereoTypeId;
				// Unmerged stereotypes keep their own id. Several old stereotypes merged into one
				// global id each add their own row for that id.
				if (!_globalStereoTypeIdsByPrevId.TryGetValue(set.StereoTypeId, out newStereoTypeId))
				{
					newStereoTypeId = set.StereoTypeId;
				}

				insertSql.Parameters.Add(new System.Data.SqlClient.SqlParameter("@stereotypeid", newStereoTypeId));

				insertSql.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Buffers every pair and closes the reader before any insert runs, since a SqlConnection
		/// without MARS allows no other command while a reader is open.
		/// </summary>
		private IEnumerable<StereoTypeIdStateMachineIdSet> GetStereoTypeIdStateMachineIdSet(SqlSession session)
		{
			var resultList = new List<StereoTypeIdStateMachineIdSet>();

			using (var cmd = new SqlCommand("select [IStereoTypeID],[StateMachineID] from IStereoType where [StateMachineID] is not NULL", session.SqlConnection, session.SqlTransaction))
			{
				var reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					var stereoTypeStateMachineIdSet = new StereoTypeIdStateMachineIdSet
					{
						StereoTypeId = reader.GetInt64(0),
						StateMachineId = reader.GetInt64(1)

					};
					resultList.Add(stereoTypeStateMachineIdSet);
				}

				reader.Close();
			}
			return resultList;
		}

		/// <summary>
		/// One stereotype id and state machine id pair read from IStereoType.
		/// </summary>
		private class StereoTypeIdStateMachineIdSet
		{
			public Int64 StereoTypeId { get; set; }

			public Int64 StateMachineId { get; set; }
		}
	}
}
