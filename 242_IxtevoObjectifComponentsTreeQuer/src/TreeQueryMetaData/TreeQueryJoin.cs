/*
 * Records one join between two query tables: the source table and field, the target table and
 * field, and optionally the navigation path that led to it and the entity names of the base tables
 * on each side. The shorter constructors pass through to the fuller ones, leaving the path or the
 * base entity names null. Only the uuids and the IsBuiltIn flag can change after construction.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData
{
	public class TreeQueryJoin
	{
		public string NavigationPath { get; private set; }

		/// <summary>
		/// Both uuids stay Guid.Empty until a caller sets them.
		/// </summary>
		public System.Guid CustomizedViewTypePathUuid { get; set; }
		public System.Guid ViewTypePathUuid { get; set; }

		public TreeQueryTable SourceTable { get; private set; }
		public string SourceBaseTableEntityName { get; private set; }
		public string SourceField { get; private set; }

		public TreeQueryTable TargetTable { get; private set; }
		public string TargetBaseTableEntityName { get; private set; }
		public string TargetField { get; private set; }

		public bool IsBuiltIn { get; set; }

		public TreeQueryJoin(string navigationPath, TreeQueryTable sourceTable, string sourceField,
			TreeQueryTable targetTable, string targetField)
		{
			NavigationPath = navigationPath;
			SourceTable = sourceTable;
			SourceField = sourceField;
			TargetTable = targetTable;
			TargetField = targetField;
		}

		/// <summary>
		/// Leaves NavigationPath and both base entity names null, for a join that is not reached
		/// through a path.
		/// </summary>
		public TreeQueryJoin(TreeQueryTable sourceTable, string sourceField, TreeQueryTable targetTable,
			string targetField)
			: this(null, sourceTable, sourceField, targetTable, targetField)
		{
		}

		/// <summary>
		/// Adds the entity names of the base tables on each side; they are stored as given, with no
		/// check against either table's BaseTable chain.
		/// </summary>
		public TreeQueryJoin(string navigationPath, TreeQueryTable sourceTable, string sourceBaseTableEntityName,
			string sourceField, TreeQueryTable targetTable, string targetBaseTableEntityName, string targetField)
			: this(navigationPath, sourceTable, sourceField, targetTable, targetField)
		{
			SourceBaseTableEntityName = sourceBaseTableEntityName;
			TargetBaseTableEntityName = targetBaseTableEntityName;
		}

		/// <summary>
		/// Same as the form above, with a null navigation path.
		/// </summary>
		public TreeQueryJoin(TreeQueryTable sourceTable, string sourceBaseTableName, string sourceField,
			TreeQueryTable targetTable, string targetBaseTableName, string targetField)
			: this(null, sourceTable, sourceBaseTableName, sourceField, targetTable, targetBaseTableName, targetField)
		{
		}

		/// <summary>
		/// The seven-argument form for callers that name its arguments displayName, sourceKeyField,
		/// targetKeyField, intermediateTable and intermediateSourceKeyField, in that order.
		/// </summary>
		public TreeQueryJoin(TreeQueryTable sourceTable, string displayName, string sourceKeyField, string targetKeyField,
			TreeQueryTable targetTable, string intermediateTable, string intermediateSourceKeyField)
			: this(displayName, sourceTable, sourceKeyField, targetKeyField, targetTable, intermediateTable, intermediateSourceKeyField)
		{
		}


	}
}
