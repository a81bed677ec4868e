namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon {
	/// <summary>
	/// Enum used to specify how a specific database should be accessed.
	/// </summary>
	public enum DatabaseUserAccessOption {
		/// <summary>
		/// Only one user of the specified role level can connect to the database at a time. Use this option when
		/// performing database maintenance or other activities that require isolation from other users.
		/// </summary>
		SINGLE_USER,

		/// <summary>
		/// Only members of the Microsoft SQL Server Administrators (Sysadmin) fixed server role and the Database owner
		/// (Dbo) fixed database role can connect. Multiple users in these groups can connect to the database simultaneously.
		/// </summary>
		RESTRICTED_USER,

		/// <summary>
		/// All users who have accounts in the database can connect. This is the default state.
		/// Only one of the user access options can be in effect for a database at a time, when the database is in
		/// multi-user mode all users need to be added to the database and the database is unsecured.
		/// </summary>
		MULTI_USER,
	}
}
