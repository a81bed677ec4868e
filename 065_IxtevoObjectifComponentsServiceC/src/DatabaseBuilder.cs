/*
 * Runs database administration actions inside a newly created AppDomain, which is unloaded when
 * the action completes. Each operation checks its arguments, creates the domain and initializes an
 * assembly loader in it. It then creates a DatabaseActionsRunner there, enables revision handling
 * when the executing assembly's EnableRevisionControlAttribute says so, builds connection strings
 * from ConnectionInfo and runs one action. The create, import and move operations log a
 * CannotUnloadAppDomainException without rethrowing, so callers see success. AddUserWithEmailLogin
 * and all other failures are logged and rethrown.
 */
using System;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

/// <exclude />
namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
  internal static class DatabaseBuilder
  {
    private static readonly ILog _logger =
        LogManager.GetLogger(typeof(DatabaseBuilder));

    /// <exclude />
    internal static void CreateDatabase(
      ServerExtensions.EndpointInformation endpointInformation,
      ConnectionInfo connectionInfo, string databaseName,
      AdministrationService.DbCreationMode dbCreationMode,
      string templateFileName)
    {
      try
      {
        if (connectionInfo == null)
        {
          throw new ArgumentNullException("connectionInfo");
        }
        if (string.IsNullOrEmpty(databaseName))
        {
          throw new ArgumentNullException("databaseName");
        }

        // Every operation uses this order: the loader is initialized in the new domain before the
        // runner is created there, and revision handling is switched on before any action runs.
        var appDomain = BuildAppDomain();
        InitializeAssemblyLoader(appDomain);
        var actionsRunner = BuildDatabaseActionsRunnerInstance(appDomain);
        InitRevisionHandling(actionsRunner);

        // Both strings come from the same ConnectionInfo. One targets master and one targets the
        // new database, and the runner receives both.
        var masterConnectionString = connectionInfo.GetConnectionString("master");
        var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);
        actionsRunner.RunCreateDatabaseActions(endpointInformation,
            masterConnectionString, databaseConnectionString, databaseName,
            dbCreationMode, templateFileName, false);
        AppDomain.Unload(appDomain);
      }
      catch (CannotUnloadAppDomainException e)
      {
        _logger.Error(e.Message, e);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    /// <exclude />
    internal static void CreateDatabaseAndAddDefaultUsers(
      ServerExtensions.EndpointInformation endpointInformation,
      ConnectionInfo connectionInfo, string databaseName,
      AdministrationService.DbCreationMode dbCreationMode,
      string templateFileName)
    {
      try
      {
        if (connectionInfo == null)
        {
          throw new ArgumentNullException("connectionInfo");
        }
        if (string.IsNullOrEmpty(databaseName))
        {
          throw new ArgumentNullException("databaseName");
        }
        var appDomain = BuildAppDomain();
        InitializeAssemblyLoader(appDomain);
        var actionsRunner = BuildDatabaseActionsRunnerInstance(appDomain);
        InitRevisionHandling(actionsRunner);

        var masterConnectionString = connectionInfo.GetConnectionString("master");
        var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);
        // Unlike CreateDatabase, this variant also adds the default users.
        actionsRunner.RunCreateDatabaseActionsAndAddDefaultCodeUsers(
            endpointInformation, masterConnectionString, databaseConnectionString,
            databaseName, dbCreationMode, templateFileName);
        AppDomain.Unload(appDomain);
      }
      catch (CannotUnloadAppDomainException e)
      {
        _logger.Error(e.Message, e);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    internal static void
      ImportProjectFromXmi(ConnectionInfo connectionInfo, string databaseName,
      string templateFileName, string projectName, string projectShortName,
      Objectif.Components.EntityComponent.EntityEnums.ProjectKind? projectKind,
      bool moveProjectToPresent)
    {
      try
      {
        if (connectionInfo == null)
        {
          throw new ArgumentNullException("connectionInfo");
        }

        if (string.IsNullOrEmpty(databaseName))
        {
          throw new ArgumentNullException("databaseName");
        }

        // This domain is unloaded once the import finishes; a failed unload is only logged by the
        // CannotUnloadAppDomainException handler below.
        var appDomain = BuildAppDomain();
        InitializeAssemblyLoader(appDomain);
        var actionsRunner = BuildDatabaseActionsRunnerInstance(appDomain);
        InitRevisionHandling(actionsRunner);
        // Import and move need only the target database's connection string, not master.
        var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);
        actionsRunner.ImportProjectFromXmi(databaseConnectionString,
          templateFileName,
          projectName, projectShortName, projectKind, moveProjectToPresent);
        AppDomain.Unload(appDomain);
      }
      catch (CannotUnloadAppDomainException e)
      {
        _logger.Error(e.Message, e);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    internal static void
      MoveProjectToDate(ConnectionInfo connectionInfo, string databaseName,
      string projectName, DateTime date)
    {
      try
      {
        if (connectionInfo == null)
        {
          throw new ArgumentNullException("connectionInfo");
        }

        if (string.IsNullOrEmpty(databaseName))
        {
          throw new ArgumentNullException("databaseName");
        }

        // As with the import, this domain is unloaded after the move.
        var appDomain = BuildAppDomain();
        InitializeAssemblyLoader(appDomain);
        var actionsRunner = BuildDatabaseActionsRunnerInstance(appDomain);
        InitRevisionHandling(actionsRunner);
        var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);
        actionsRunner.MoveProjectToDate(databaseConnectionString, projectName, date);
        AppDomain.Unload(appDomain);
      }
      catch (CannotUnloadAppDomainException e)
      {
        _logger.Error(e.Message, e);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    private static void RetryUnloadingAppDomain(AppDomain appDomain)
    {
      if (appDomain == null)
      {
        return;
      }

      var retryCount = 1;
      while (retryCount < 10)
      {
        retryCount++;
        try
        {
          System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
          AppDomain.Unload(appDomain);
        }
        catch (Exception e)
        {
          _logger.Warn(e.Message, e);
          continue;
        }

        break;
      }
    }

    /// <summary>
    /// Every text argument must be non-empty, and each failed check throws ArgumentNullException,
    /// also for empty strings. This method has no separate CannotUnloadAppDomainException handler,
    /// so an unload failure is logged and rethrown like any other error.
    /// </summary>
    internal static void
      AddUserWithEmailLogin(ConnectionInfo connectionInfo, string databaseName,
      string emailLogin, string password, string fullname)
    {
      try
      {
        if (connectionInfo == null)
        {
          throw new ArgumentNullException("connectionInfo");
        }

        if (string.IsNullOrEmpty(databaseName))
        {
          throw new ArgumentNullException("databaseName");
        }

        if (string.IsNullOrEmpty(emailLogin))
        {
          throw new ArgumentNullException("email");
        }

        if (string.IsNullOrEmpty(password))
        {
          throw new ArgumentNullException("password");
        }

        if (string.IsNullOrEmpty(fullname))
        {
          throw new ArgumentNullException("fullname");
        }
        
        var appDomain = BuildAppDomain();
        InitializeAssemblyLoader(appDomain);
        var actionsRunner = BuildDatabaseActionsRunnerInstance(appDomain);
        InitRevisionHandling(actionsRunner);

        var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);
        actionsRunner.RunAddDatabaseUserWithEmailLoginAction(
            databaseConnectionString, emailLogin, password, fullname);
        AppDomain.Unload(appDomain);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    private static AppDomain BuildAppDomain()
    {
      return AppDomain.CreateDomain("DatabaseBuilder AppDomain");
    }

    private static void InitializeAssemblyLoader(AppDomain appDomain)
    {
      // CreateInstanceAndUnwrap creates the initializer inside the given domain, found by its type
      // and assembly names, and returns it so the call below can be made from here.
      var initializer = (AssemblyLoaderInitializer)appDomain.CreateInstanceAndUnwrap(
          typeof(AssemblyLoaderInitializer).Assembly.FullName,
          typeof(AssemblyLoaderInitializer).FullName);
      initializer.InitializeAssemblyLoader();
    }

    private static DatabaseActionsRunner BuildDatabaseActionsRunnerInstance(
      AppDomain appDomain)
    {
      // Created the same way as the initializer, inside the given domain, so the actions run there
      // rather than in the calling domain.
      return (DatabaseActionsRunner)appDomain.CreateInstanceAndUnwrap(
          typeof(DatabaseActionsRunner).Assembly.FullName,
          typeof(DatabaseActionsRunner).FullName);
    }

    private static void InitRevisionHandling(DatabaseActionsRunner actionsRunner)
    {
      // The attribute is read from the executing assembly. Whether revisions are handled therefore
      // depends on how that assembly is marked, not on the endpoint or database.
      var att = (RiaFramework.RiaRevisionControl.EnableRevisionControlAttribute)
          Attribute.GetCustomAttribute(
          System.Reflection.Assembly.GetExecutingAssembly(),
          typeof(RiaFramework.RiaRevisionControl.EnableRevisionControlAttribute));
      if (att.RevisionsEnabled)
      {
        actionsRunner.EnableRevisionHandling();
      }
    }
  }
}
