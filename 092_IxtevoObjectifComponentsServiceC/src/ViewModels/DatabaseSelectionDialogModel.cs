/*
 * Every setter that really changes a value raises PropertyChanged. DatabaseName and
 * AvailableDatabases also raise the two derived existence flags, which are recomputed on each read
 * by a case-insensitive lookup of the name in the database list. Changing the authentication kind
 * resets login and password, and GetConnectionInfo turns the current fields into a ConnectionInfo
 * for either integrated or SQL Server login.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using System.Security.Principal;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels
{
	/// <summary>
	/// View model of the database selection dialog: the SQL Server, the login, the databases found
	/// there and the database chosen or named for a service. A name that is not among the found
	/// databases is a new database; DatabaseTemplate names the template a new or empty database is
	/// filled from (empty: the first one).
	/// </summary>
	public class DatabaseSelectionDialogModel : INotifyPropertyChanged
	{
		private string _fullInstanceName;
		private AuthenticationKind _currentAuthentication = AuthenticationKind.WindowsAuthentication;
		/// <summary>
		/// Starts as the current Windows account, matching the Windows authentication default
		/// above.
		/// </summary>
		private string _login = WindowsIdentity.GetCurrent().Name;
		private SecureString _password = new SecureString();
		private List<string> _availableServers = new List<string>();
		private List<DatabaseInfo> _availableDatabases = new List<DatabaseInfo>();
		private string _databaseName;
		private string _databaseTemplate;

		public DatabaseSelectionDialogModel()
		{
		}

		/// <summary>
		/// Takes server, login and database from a service's connection string; a string that is
		/// not a connection string throws.
		/// </summary>
		public DatabaseSelectionDialogModel(string connectionString)
		{
			var builder = new SqlConnectionStringBuilder(connectionString);
			_fullInstanceName = builder.DataSource;
			_databaseName = builder.InitialCatalog;
			// With integrated security the Windows defaults of the fields stay. Otherwise the
			// stored user and password switch the model to SQL Server login, with the password
			// copied char by char into the SecureString.
			if (!builder.IntegratedSecurity)
			{
				_currentAuthentication = AuthenticationKind.SqlServerAuthentication;
				_login = builder.UserID;
				foreach (var c in builder.Password)
					_password.AppendChar(c);
			}
		}

		public IEnumerable<AuthenticationKind> Authentification => Enum.GetValues(typeof(AuthenticationKind)).Cast<AuthenticationKind>();

		public AuthenticationKind CurrentAuthentication
		{
			get { return _currentAuthentication; }
			set
			{
				if (_currentAuthentication == value)
					return;
				_currentAuthentication = value;
				FirePropertyChanged("CurrentAuthentication");
				FirePropertyChanged("IsManualAuthentificationEnabled");
				// Windows login shows the current account name and SQL Server login starts blank.
				// The password is cleared on every switch, so credentials don't carry over between
				// kinds.
				Login = value == AuthenticationKind.WindowsAuthentication ? WindowsIdentity.GetCurrent().Name : string.Empty;
				_password.Clear();
			}
		}

		/// <summary>
		/// Bound by the dialog to enable the login and password fields. It is raised together with
		/// CurrentAuthentication because it depends on it.
		/// </summary>
		public bool IsManualAuthentificationEnabled => _currentAuthentication == AuthenticationKind.SqlServerAuthentication;

		public string Login
		{
			get { return _login; }
			set { SetField(ref _login, value, "Login"); }
		}

		public SecureString Password
		{
			get { return _password; }
			set { _password = value; }
		}

		public string FullInstanceName
		{
			get { return _fullInstanceName; }
			set { SetField(ref _fullInstanceName, value, "FullInstanceName"); }
		}

		public List<string> AvailableServers
		{
			get { return _availableServers; }
			set { SetField(ref _availableServers, value, "AvailableServers"); }
		}

		public List<DatabaseInfo> AvailableDatabases
		{
			get { return _availableDatabases; }
			set
			{
				SetField(ref _availableDatabases, value, "AvailableDatabases");
				// A new list may now contain or lose the entered name, so the existence flags are
				// refreshed. They fire even when SetField found no change.
				FireExistenceChanged();
			}
		}

		public string DatabaseName
		{
			get { return _databaseName; }
			set
			{
				SetField(ref _databaseName, value, "DatabaseName");
				FireExistenceChanged();
			}
		}

		public string DatabaseTemplate
		{
			get { return _databaseTemplate; }
			set { SetField(ref _databaseTemplate, value, "DatabaseTemplate"); }
		}

		public bool IsExistingDatabase => FindDatabase() != null;

		public bool IsExistingEmptyDatabase => FindDatabase()?.IsEmptyDB == true;

		private DatabaseInfo FindDatabase()
		{
			// Invariant, case-insensitive match, so "Sales" finds "SALES". A null list or no match
			// gives null, which makes both existence flags false.
			return _availableDatabases?.FirstOrDefault(db => string.Equals(db.DatabaseName, _databaseName, StringComparison.InvariantCultureIgnoreCase));
		}

		internal ConnectionInfo GetConnectionInfo()
		{
			// SQL Server login passes the stored credentials. Otherwise only the instance name is
			// passed, for integrated login.
			return _currentAuthentication == AuthenticationKind.SqlServerAuthentication
				? new ConnectionInfo(_login, _password, _fullInstanceName)
				: new ConnectionInfo(_fullInstanceName);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void FirePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void FireExistenceChanged()
		{
			FirePropertyChanged("IsExistingDatabase");
			FirePropertyChanged("IsExistingEmptyDatabase");
		}

		private void SetField<T>(ref T field, T value, string propertyName)
		{
			// Compares with object.Equals, so an equal string or the same list instance raises
			// nothing. A new list holding the same items still counts as a change.
			if (Equals(field, value))
				return;
			field = value;
			FirePropertyChanged(propertyName);
		}
	}
}
