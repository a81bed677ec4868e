using	Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
	/// <summary>
	/// Base class for database upgrade
	/// </summary>
	public abstract class UpgradeBase
	{
		/// <summary>
		/// Gets database schema name supported by this upgrade component
		/// </summary>
		public abstract string SupportedDatabaseSchemaName { get; }

		/// <summary>
		/// Gets the database schema version for wich this upgrade component supports upgrade.
		/// </summary>
		public abstract long SupportedDatabaseSchemaVersion { get; }

		/// <summary>
		/// Implementors should check, whether the prerequisites for upgrading the database are met.
		/// </summary>
		/// <param name="sqlSession">The SQL Session</param>
		public abstract bool CheckPrerequisites(SqlSession sqlSession);

		/// <summary>
		/// Does the actual database upgrade. After this call the database MUST be compatible with the core.
		/// </summary>
		/// <param name="sqlSession">The SQL Session</param>
		public abstract void UpgradeDatabase(SqlSession sqlSession);
	}
}
