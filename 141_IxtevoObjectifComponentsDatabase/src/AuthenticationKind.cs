namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon {
	/// <summary>
	/// Specifies how to authenticate yourself to the server.
	/// </summary>
	public enum AuthenticationKind {
		/// <summary>
		/// Let the credentials for user name and password be used in authenticating the database connection.
		/// </summary>
		SqlServerAuthentication,

		/// <summary>
		/// The database connection will be made using an authentication mechanism that uses the current Windows credentials.
		/// This option also ignores the user name and password specified in the database properties.
		/// </summary>
		WindowsAuthentication
	}
}
