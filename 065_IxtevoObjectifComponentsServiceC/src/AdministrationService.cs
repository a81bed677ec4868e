/*
 * Administers service endpoints. It writes, rewrites and deletes per-service XML configuration
 * files named after the service identifier, and can first create the endpoint's database. It
 * passes project import and date moves on to DatabaseBuilder. Each database call turns the
 * endpoint's SQL Server connection string into a ConnectionInfo: Windows authentication when the
 * string sets integrated security, otherwise the user ID plus the password copied into a
 * SecureString. Preview upkeep checks database compatibility, reads file products and documents in
 * one transaction, deletes preview folders and files that no UUID still matches, then creates
 * previews in transactions of up to twenty entities.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Transform;

/// <exclude />
namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{

  /// <exclude />
  [System.ServiceModel.ServiceBehavior(ConcurrencyMode =
    System.ServiceModel.ConcurrencyMode.Multiple)]
  public class AdministrationService
  {

    /// <exclude />
    private static readonly ILog
        _logger = LogManager.GetLogger(typeof(AdministrationService));

    /// <exclude />
    public enum DbCreationMode
    {
      /// <exclude />
      CreateNewDatabase,

      /// <exclude />
      CreateIntoExistingEmptyDatabase,

      /// <exclude />
      None
    }

    /// <exclude />
    public static void
      CreateWindowsIdentificationWebServiceConfiguration(
      EndpointInformation newEndpointInformation, DbCreationMode dbCreationMode,
      string templateFileName)
    {
      // Every failure, including the argument checks below, is logged and passed on to the caller.
      try
      {
        if (newEndpointInformation == null)
        {
          throw new ArgumentNullException("newEndpointInformation");
        }
        if (string.IsNullOrEmpty(newEndpointInformation.ServiceIdentifier))
        {
          throw new ArgumentException(
              "newEndpointInformation must have a service identifier (service identifier).");
        }

        if (string.IsNullOrEmpty(newEndpointInformation.BaseAddress))
        {
          throw new ArgumentException(
              "newEndpointInformation must have a base address.");
        }
        if (string.IsNullOrEmpty(newEndpointInformation.ConnectionString))
        {
          throw new ArgumentException(
              "newEndpointInformation must have a database.");
        }

        // None skips database work. Any other mode creates the database and default users before
        // the configuration file is written, so a failure there leaves no new file behind.
        if (dbCreationMode != DbCreationMode.None)
        {
          CreateDatabase(newEndpointInformation, dbCreationMode,
            templateFileName);
        }

        var serviceConfigurationPath =
            EndpointInformationService.GetServiceConfigurationsPath();
        // CreateDirectory also creates any missing parent folders of the configurations path.
        if (!Directory.Exists(serviceConfigurationPath))
        {
          Directory.CreateDirectory(serviceConfigurationPath);
        }
        // FileMode.CreateNew throws if a configuration with this service identifier already
        // exists, so an existing file is never overwritten here.
        using (
            var fs =
                new FileStream(
                    Path.Combine(serviceConfigurationPath,
                        $"{newEndpointInformation.ServiceIdentifier}.{"config"}"),
                    FileMode.CreateNew))
        {
          // The configuration is built from the endpoint alone, with no existing file to merge,
          // and is saved into the freshly created file.
          ServiceConfigFileBuilder.BuildWebServiceConfiguration(
            newEndpointInformation).Save(fs);
        }
      }
      catch (Exception x)
      {
        _logger.Error($"Failed to create service configuration. {x.Message}", x);
        throw;
      }
    }

    /// <exclude />
    public static bool DeleteWebServiceConfiguration(string serviceIdentifier)
    {
      // Returns true even when the file did not exist, because File.Delete does not throw for a
      // missing file whose folder exists. Other failures, such as a missing folder or denied
      // access, are logged and reported as false.
      try
      {
        File.Delete(
          Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(),
            $"{serviceIdentifier}.{"config"}"));
        return true;
      }
      catch (Exception x)
      {
        _logger.Error($"Failed to delete service configuration. {x.Message}", x);
        return false;
      }
    }

    /// <exclude />
    public static void
      UpdateWindowsIdentificationWebServiceConfiguration(
      EndpointInformation endpointInformation, DbCreationMode dbCreationMode,
      string templateFileName)
    {
      // The only argument check is for null. Failures other than UnauthorizedAccessException are
      // logged and swallowed, so for example a missing configuration file ends with a normal
      // return.
      try
      {
        if (endpointInformation == null)
        {
          throw new ArgumentNullException("endpointInformation");
        }

        if (dbCreationMode != DbCreationMode.None)
        {
          CreateDatabase(endpointInformation, dbCreationMode, templateFileName);
        }

        var filename = Path.Combine(
          EndpointInformationService.GetServiceConfigurationsPath(),
          $"{endpointInformation.ServiceIdentifier}.{"config"}");

        System.Xml.XmlDocument xmlConfig;
        // The existing configuration is read and merged with the endpoint while this read-only
        // stream is open. The stream is closed before the file is reopened with FileMode.Create,
        // which truncates it, so reading and writing never share one handle.
        using (
            FileStream fs = new FileStream(filename, FileMode.Open,
              FileAccess.Read, FileShare.Read))
        {
          xmlConfig = ServiceConfigFileBuilder.BuildWebServiceConfiguration(
            endpointInformation, fs);
        }
        using (FileStream fs = new FileStream(filename, FileMode.Create))
        {
          xmlConfig.Save(fs);
        }
      }
      catch (UnauthorizedAccessException e)
      {
        // re-throw this so we can show the user a hint what to do in order to solve the problem
        _logger.Error($"Failed to update service configuration. {e.Message}", e);
        throw;
      }
      catch (Exception x)
      {
        // No rethrow here, so callers cannot tell this failure from success.
        _logger.Error($"Failed to update service configuration. {x.Message}", x);
      }
    }

    /// <summary>
    /// The endpoint is made the current one while DatabaseBuilder creates the database and default
    /// users. Afterwards the current endpoint is reloaded from this process's own configuration
    /// file. If that reload throws, the error is ignored and the current endpoint stays set to the
    /// one passed in.
    /// </summary>
    private static void CreateDatabase(EndpointInformation endpointInformation,
      DbCreationMode dbCreationMode, string templateFileName)
    {
      if (endpointInformation == null)
      {
        throw new ArgumentNullException("endpointInformation");
      }
      if (string.IsNullOrEmpty(endpointInformation.ConnectionString))
      {
        throw new ArgumentException(
            "EndpointInformation.ConnectionString must not be null or empty.");
      }

      if (endpointInformation != null)
      {
        CurrentEndpoint.CurrentEndpointInformation = endpointInformation;
      }

      // SqlConnectionStringBuilder throws on a malformed string. Example: "Data Source=srv;Initial
      // Catalog=db;Integrated Security=true" yields a ConnectionInfo for server srv only, and db
      // becomes the database name passed on.
      var connectionInfo =
          new SqlConnectionStringBuilder(endpointInformation.ConnectionString);
      ConnectionInfo dbConnectionInfo;
      if (connectionInfo.IntegratedSecurity)
      {
        dbConnectionInfo = new ConnectionInfo(connectionInfo.DataSource);
      }
      else
      {
        // With SQL authentication, each character of the plain-text password is appended to a
        // SecureString, which goes to ConnectionInfo together with the user ID and server.
        var securePassword = new SecureString();
        connectionInfo.Password.ToCharArray().ForEach(securePassword.AppendChar);
        dbConnectionInfo = new ConnectionInfo(connectionInfo.UserID, securePassword,
            connectionInfo.DataSource);
      }

      // DatabaseBuilder rethrows every failure except a failed unload of its helper domain, so
      // such errors reach this method's caller.
      DatabaseBuilder.CreateDatabaseAndAddDefaultUsers(endpointInformation,
          dbConnectionInfo, connectionInfo.InitialCatalog, dbCreationMode,
          templateFileName);

      try
      {
        CurrentEndpoint.CurrentEndpointInformation =
            EndpointInformationService.GetWebServiceConfiguration(
                AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
      }
      catch (Exception)
      {
      }
    }

    /// <exclude />
    public static void ImportProjectFromXmi(
        EndpointInformation endpointInformation,
        string templateFileName, string projectName, string projectShortName,
        string projectKind, bool moveProjectToPresent)
    {
      if (endpointInformation == null)
      {
        throw new ArgumentNullException("endpointInformation");
      }
      if (string.IsNullOrEmpty(endpointInformation.ConnectionString))
      {
        throw new ArgumentException(
            "EndpointInformation.ConnectionString must not be null or empty.");
      }

      var connectionInfo =
          new SqlConnectionStringBuilder(endpointInformation.ConnectionString);
      ConnectionInfo dbConnectionInfo;
      if (connectionInfo.IntegratedSecurity)
      {
        dbConnectionInfo = new ConnectionInfo(connectionInfo.DataSource);
      }
      else
      {
        var securePassword = new SecureString();
        connectionInfo.Password.ToCharArray().ForEach(securePassword.AppendChar);
        dbConnectionInfo = new ConnectionInfo(connectionInfo.UserID, securePassword,
            connectionInfo.DataSource);
      }

      // projectKind is matched case-insensitively against ProjectKind names or numeric text. Null,
      // empty or unknown text does not fail; the import then runs with a null kind.
      if (Enum.TryParse(projectKind, true, out ProjectKind kind))
      {
        DatabaseBuilder.ImportProjectFromXmi(dbConnectionInfo,
            connectionInfo.InitialCatalog, templateFileName, projectName,
            projectShortName, kind, moveProjectToPresent);
      }
      else
      {
        DatabaseBuilder.ImportProjectFromXmi(dbConnectionInfo,
            connectionInfo.InitialCatalog, templateFileName, projectName,
            projectShortName, null, moveProjectToPresent);
      }
    }

    /// <exclude />
    public static void MoveProjectToDate(
        EndpointInformation endpointInformation,
        string projectName, DateTime date)
    {
      if (endpointInformation == null)
      {
        throw new ArgumentNullException("endpointInformation");
      }
      if (string.IsNullOrEmpty(endpointInformation.ConnectionString))
      {
        throw new ArgumentException(
            "EndpointInformation.ConnectionString must not be null or empty.");
      }

      var connectionInfo =
          new SqlConnectionStringBuilder(endpointInformation.ConnectionString);
      ConnectionInfo dbConnectionInfo;
      if (connectionInfo.IntegratedSecurity)
      {
        dbConnectionInfo = new ConnectionInfo(connectionInfo.DataSource);
      }
      else
      {
        var securePassword = new SecureString();
        connectionInfo.Password.ToCharArray().ForEach(securePassword.AppendChar);
        dbConnectionInfo = new ConnectionInfo(connectionInfo.UserID, securePassword,
            connectionInfo.DataSource);
      }

      // Uses the same ConnectionInfo derivation as the other database calls and moves the project
      // inside InitialCatalog. DatabaseBuilder failures propagate to the caller.
      DatabaseBuilder.MoveProjectToDate(dbConnectionInfo,
          connectionInfo.InitialCatalog, projectName, date);
    }

    /// <exclude />
    public static bool CreateFilePreviews(EndpointInformation endpointInformation)
    {
      // A null endpoint reports false instead of throwing.
      if (endpointInformation == null)
      {
        return false;
      }

      try
      {
        // A null compatibility result counts as incompatible. The returned message becomes the
        // exception text, so the catch below logs it and returns false.
        if (!(ProductlineService.CheckDbCompatibility(
          endpointInformation.ServiceIdentifier,
          out var message) ?? false))
        {
          throw new Exception(message);
        }
      }
      catch (Exception e)
      {
        var msg =
            $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
        _logger.Error(msg, e);
        return false;
      }

      // The NHibernate connection is opened with only the endpoint's connection string supplied.
      // This call sits outside any try, so a failure here propagates instead of returning false.
      var nhs = new NHibernateEntityService();
      nhs.ConnectToDataBase(new Dictionary<string, string>()
      {
        {"connection.connection_string", endpointInformation.ConnectionString}
      });

      var existingFileProductIds =
          new List<EntityId>();
      var existingDocumentIds =
          new List<EntityId>();
      var existingEntityUuids =
          new List<Guid>();
      // Only IDs and UUIDs leave this session. The entities are loaded again, chunk by chunk, in
      // fresh sessions later.
      using (var session = new RiaSession(new SessionInfo()))
      {
        session.Mode |=
            RiaSessionMode.Write; //Write mode is needed so that QueryEntity() returns entities which are marked with IsDeleted == true
        session.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);

        try
        {
          var fileProductQuery = session.GetNHibernateSession()
              .CreateCriteria<FileProduct>();

          var documentQuery = session.GetNHibernateSession()
              .CreateCriteria<Document>();

          //Get all Documents and FileProducts which are supported for Preview generation
          var existingFileProducts = fileProductQuery
              .SetResultTransformer(new DistinctRootEntityResultTransformer())
              .List<FileProduct>().Where(FilePreviewService
                  .IsPreviewGenerationSupportedForFileType).ToList();

          // Documents are not filtered by file type, unlike file products.
          // DistinctRootEntityResultTransformer removes duplicate root entities from both lists.
          var existingDocuments = documentQuery
              .SetResultTransformer(new DistinctRootEntityResultTransformer())
              .List<Document>().ToList();

          // GetEntityId takes the session, so the IDs are collected before the commit while the
          // session is still open.
          existingFileProductIds.AddRange(existingFileProducts.Select(fp =>
              EntityService.GetEntityId(session, fp)));
          existingDocumentIds.AddRange(existingDocuments.Select(doc =>
              EntityService.GetEntityId(session, doc)));

          existingEntityUuids.AddRange(existingFileProducts.Select(fp => fp.Uuid));
          existingEntityUuids.AddRange(existingDocuments.Select(doc => doc.Uuid));

          session.Commit();
        }
        catch (Exception e)
        {
          session.Rollback();
          var msg =
              $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
          _logger.Error(msg, e);
          return false;
        }
      }

      // Stale previews are deleted before new ones are made. Both file product and document UUIDs
      // form the set to keep, and an empty set clears every preview folder of this service.
      DeleteObsoletePreviewsAndFolders(endpointInformation, existingEntityUuids);

      // Union drops IDs that are equal under EntityId's equality. ToList hands the private
      // overload a new list, which it empties while chunking.
      if (!CreateFilePreviews(endpointInformation,
          existingFileProductIds.Union(existingDocumentIds).ToList()))
      {
        return false;
      }

      _logger.Info(
          $"ConnectDatabaseAndCreateFilePreviews done for '{endpointInformation.ServiceIdentifier}'.");
      return true;
    }

    /// <summary>
    /// Splits the IDs into chunks of at most 20. Example: 45 IDs give chunks of 20, 20 and 5, each
    /// handled in its own session and transaction. A failing chunk is rolled back and stops all
    /// further processing with false, while chunks already committed stay committed.
    /// </summary>
    private static bool CreateFilePreviews(
        EndpointInformation endpointInformation,
        List<EntityId> fileIds)
    {
      var fileIdChunks = new List<List<EntityId>>();
      var chunkSize = 20;
      while (fileIds.Count > 0)
      {
        var count = Math.Min(chunkSize, fileIds.Count);
        fileIdChunks.Add(new List<EntityId>(fileIds.GetRange(0, count)));
        fileIds.RemoveRange(0, count);
      }

      foreach (var fileIdChunk in fileIdChunks)
      {
        using (var session = new RiaSession(new SessionInfo()))
        {
          session.Mode |=
              RiaSessionMode
                  .Write; //Write mode is needed so that QueryEntity() returns entities which are marked with IsDeleted == true
          session.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);
          try
          {
            foreach (var fileId in fileIdChunk)
            {
              var elementToTransform =
                  EntityService.QueryEntity<IElement>(session, fileId);
              // An ID whose entity no longer resolves is skipped without logging.
              if (elementToTransform == null)
              {
                continue;
              }

              FilePreviewService.CreateFilePreview(elementToTransform,
                  endpointInformation.ServiceIdentifier,
                  endpointInformation.FilePreviewMaxPages);
            }

            session.Commit();
          }
          catch (Exception e)
          {
            session.Rollback();
            var msg =
                $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
            _logger.Error(msg, e);
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Expects previews under base folder, service identifier, a first-level folder and a
    /// second-level folder, with files inside named by UUID. A first-level folder survives if some
    /// UUID string starts with its name; a second-level folder survives if some UUID string starts
    /// with both names joined. Example: with a UUID string starting "abcd", folders "ab" then "cd"
    /// survive, while "ab" then "ce" is deleted.
    /// </summary>
    private static void DeleteObsoletePreviewsAndFolders(
        EndpointInformation endpointInformation,
        IEnumerable<Guid> existingFileProductUuids)
    {
      var serviceDirectoryInfo = new DirectoryInfo(
          Path.Combine(FilePreviewService.GetPreviewBaseFolderPath(),
              endpointInformation.ServiceIdentifier));
      if (!serviceDirectoryInfo.Exists)
      {
        return;
      }

      // ToList takes a snapshot of the listing before any subfolder is deleted during the loop.
      foreach (var firstLevelDirectoryInfo in serviceDirectoryInfo
          .GetDirectories()
          .ToList())
      {
        if (!firstLevelDirectoryInfo.Exists)
        {
          continue;
        }

        // Guid.ToString gives lowercase hyphenated text, so folder names are compared against that
        // form.
        if (!existingFileProductUuids.Any(uuid => uuid.ToString()
            .StartsWith(firstLevelDirectoryInfo.Name)))
        {
          try
          {
            // Recursive delete removes the folder and everything in it. A failure is only logged
            // as a warning and the scan goes on with the next folder.
            firstLevelDirectoryInfo.Delete(true);
          }
          catch (Exception e)
          {
            _logger.Warn($"Failed to delete Preview-Folder {firstLevelDirectoryInfo.FullName}", e);
          }

          continue;
        }

        foreach (var secondLevelDirectoryInfo in firstLevelDirectoryInfo
            .GetDirectories()
            .ToList())
        {
          if (!secondLevelDirectoryInfo.Exists)
          {
            continue;
          }

          if (!existingFileProductUuids.Any(uuid => uuid.ToString()
              .StartsWith(
                  firstLevelDirectoryInfo.Name + secondLevelDirectoryInfo.Name)))
          {
            try
            {
              secondLevelDirectoryInfo.Delete(true);
            }
            catch (Exception e)
            {
              _logger.Warn($"Failed to delete Preview-Folder {secondLevelDirectoryInfo.FullName}", e);
            }

            continue;
          }

          foreach (var previewFileInfo in secondLevelDirectoryInfo.GetFiles()
              .ToList())
          {
            // Any extension is accepted. Only the file name without extension must exactly equal a
            // UUID string for the file to be kept.
            if (existingFileProductUuids.Any(uuid => uuid.ToString().Equals(
                Path.GetFileNameWithoutExtension(previewFileInfo.Name))))
            {
              continue;
            }

            try
            {
              previewFileInfo.Delete();
            }
            catch (Exception e)
            {
              _logger.Warn($"Failed to delete Preview-File {previewFileInfo.FullName}", e);
            }
          }
        }
      }
    }

  }
}
