using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using	System;
using	System.Data.SqlClient;
using	System.Runtime.InteropServices;
using	System.Security;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{

    /// <summary>
    /// Provides information about login data.
    /// </summary>
    public class ConnectionInfo
    {

        /// <summary>
        /// Database user
        /// </summary>
        private readonly string _login;

        /// <summary>
        /// user password
        /// </summary>
        private readonly SecureString _password;

        /// <summary>
        /// Full SQL-server instance name
        /// </summary>
        private readonly string _fullInstanceName;

        /// <summary>
        /// Defines the authencation kind (see <see cref="AuthenticationKind" />).
        /// </summary>
        private readonly AuthenticationKind _authenticationKind;

        /// <summary>
        /// Gets the full instance name.
        /// </summary>
        /// <value>
        /// The full name of the instance.
        /// </value>
        public string FullInstanceName { get { return _fullInstanceName; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInfo"/> class for SQL server authentication.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="password">The password.</param>
        /// <param name="fullInstanceName">Full name of the instance.</param>
        /// <exception cref="ArgumentNullException">
        /// login
        /// or
        /// password
        /// or
        /// fullInstanceName
        /// </exception>
        public ConnectionInfo(string login, SecureString password, string fullInstanceName)
        {
            // An empty login is rejected like a null one, so a SQL-login instance always carries a
            // non-empty user ID.
            if (null == login || 0 == login.Length)
            {
                throw new ArgumentNullException("login");    
            }
            if (null == password)
            {
                throw new ArgumentNullException("password");
            }
            if (null == fullInstanceName || 0 == fullInstanceName.Length)
            {
                throw new ArgumentNullException("fullInstanceName");
            }

            _login = login;
            _password = password;
            _fullInstanceName = fullInstanceName;
            // The password is kept as the caller's SecureString and is only turned into plain text
            // when a connection string is built.
            _authenticationKind = AuthenticationKind.SqlServerAuthentication;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInfo" /> class for windows authentication.
        /// </summary>
        /// <param name="fullInstanceName">Full name of the instance.</param>
        /// <exception cref="ArgumentNullException">
        /// fullInstanceName
        /// </exception>
        public ConnectionInfo(string fullInstanceName)
        {
            if (null == fullInstanceName || 0 == fullInstanceName.Length)
            {
                throw new ArgumentNullException("fullInstanceName");
            }

            _fullInstanceName = fullInstanceName;
            // Login and password stay null here, so GetConnectionString adds no UserID and
            // switches to integrated security.
            _authenticationKind = AuthenticationKind.WindowsAuthentication;
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <returns>
        /// A connection string based on the login, password and full instance name.
        /// </returns>
        public string GetConnectionString(string database)
        {
			return GetConnectionString(database, true);
        }

		/// <summary>
		/// Gets the connection string.
		/// </summary>
		/// <returns>A connection string based on the login, password and full instance name.</returns>
		public string GetConnectionString(string database, bool enablePooling)
		{
            // Both constructors reject an empty instance name, so this null return can only be
            // reached if that rule changes.
            if (string.IsNullOrEmpty(_fullInstanceName))
            {
                return null;
            }

			SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();
			sqlConnectionStringBuilder.DataSource = _fullInstanceName;

			// Pooled connections could keep the database open after use; without pooling a closed
			// connection really ends, which operations needing sole access rely on.
			if (!enablePooling)
			{
				// Disable connection pooling to get exclusive access to the database
				sqlConnectionStringBuilder.Pooling = false;
			}
			else
			{
				sqlConnectionStringBuilder.MinPoolSize = 2;
			}
			// Connect timeout is in seconds, so this waits up to two minutes, allowing for slow
			// instance start-up during setup.
			sqlConnectionStringBuilder.ConnectTimeout = 120;

			if (_login != null)
			{
				sqlConnectionStringBuilder.UserID = _login;
			}

			if (!string.IsNullOrEmpty(database))
			{
				sqlConnectionStringBuilder.InitialCatalog = database;
			}

			switch (_authenticationKind)
			{
				case AuthenticationKind.SqlServerAuthentication:
					{
						sqlConnectionStringBuilder.IntegratedSecurity = false;
						// The password is copied into an unmanaged BSTR only for as long as it
						// takes to make a managed string; the finally frees the BSTR even if the
						// assignment throws.
						IntPtr ptr = Marshal.SecureStringToBSTR(_password);
						try
						{
							sqlConnectionStringBuilder.Password = Marshal.PtrToStringBSTR(ptr);
						}
						finally
						{
							Marshal.FreeBSTR(ptr);
						}
						break;
					}

				case AuthenticationKind.WindowsAuthentication:
					{
						sqlConnectionStringBuilder.IntegratedSecurity = true;
						break;
					}

				default:
					{
						// This can only be reached if AuthenticationKind gains a member without a
						// matching case here.
						throw new Exception(string.Format("Unknown {0} {1}.", typeof(AuthenticationKind).Name, _authenticationKind));
					}
			}
			return sqlConnectionStringBuilder.ToString();
		}
    }
}
