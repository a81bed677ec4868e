namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon {
	/// <summary>
	/// Specifies the SQL Server roles.
	/// </summary>
	public enum SqlServerRole {
		/// <summary>
		/// Super-user. The permissions in this role allow the member to conduct any activity in the server.
		/// For example, by default, this role includes the Windows BUILTIN\Administrators group. Therefore, all
		/// members of the local Administrators group can connect to the SQL Server instance as members of the
		/// sysadmin role.
		/// </summary>
		sysadmin,

		/// <summary>
		/// Permissions in this role use to create, drop, alter and restore any database.
		/// </summary>
		dbcreator,

		/// <summary>
		/// Allows the permissions to manage disk files on the SQL Server and for database backup.
		/// </summary>
		diskadmin,

		/// <summary>
		/// Allows server processes to be terminated.
		/// </summary>
		processadmin,

		/// <summary>
		/// Permissions in this role allow the member to configure the Database Engine instance-wide
		/// settings just like shut down the SQL Server.
		/// </summary>
		serveradmin,

		/// <summary>
		/// Permissions in this role allow the member to add, change and remove linked servers.
		/// </summary>
		setupadmin,

		/// <summary>
		/// Permissions allow the member to manage and audit server logins.
		/// </summary>
		securityadmin
	}
}
