/*
 * Runs database creation, project import and project date shifting against a database reached by
 * connection string. Each operation first connects the entity service, or hands that to the
 * template or user actions it calls. Deriving from MarshalByRefObject lets a caller in another
 * AppDomain invoke these methods through a proxy. The entry points that go through localized
 * messages or imports first set up the localization manager, its provider, the UI culture and an
 * Application whose resources receive the localization strings, and they skip that setup once a
 * provider exists. RunCreateDatabaseActions runs its steps in a fixed order: database, schema,
 * connection, optional first user, template import, stereotype definitions, remaining users. If
 * any step fails, a newly created database is dropped again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
   internal class DatabaseActionsRunner : MarshalByRefObject
   {
      /// <summary>
      /// Service identifier that ModelServiceFactory uses to dispatch the "RescheduleProject"
      /// command in MoveProjectToDate.
      /// </summary>
      private const string ACTIVITY_SERVICE_ID = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
      private const string MOVE_PROJECT_TO_DATE_OPERATION_ID = "MoveProjectToDate";

      /// <summary>
      /// Callers that need localized output should use
      /// RunCreateDatabaseActionsAndAddDefaultCodeUsers, which sets up localization before calling
      /// this method.
      /// </summary>
      internal void RunCreateDatabaseActions(EndpointInformation endpointInformation,
                                             string masterDbConnectionString,
                                             string connectionString,
                                             string databaseName,
                                             AdministrationService.DbCreationMode dbCreationMode,
                                             string templateFileName,
                                             bool createDefaultUsers)
      {
         // A null endpoint leaves whatever endpoint information is already current in place.
         if (endpointInformation != null) { CurrentEndpoint.CurrentEndpointInformation = endpointInformation; }
         // 1. create database
         if (dbCreationMode == AdministrationService.DbCreationMode.CreateNewDatabase)
         {
            // Only this branch creates the database, so it is the only mode in which the catch
            // block below drops the database on failure; a prepared existing database is never
            // dropped.
            DatabaseActions.CreateDatabaseAction(masterDbConnectionString, databaseName);
         }
         else
         {
            DatabaseActions.PrepareDatabaseAction(masterDbConnectionString, databaseName);
         }
         try
         {
            // The schema script is located relative to the AppDomain's application base, not the
            // working directory, so the SqlScripts folder must be deployed next to the binaries.
            string createTablesSchemaFileName = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"SqlScripts\CreateTablesScript.sql");
            // 2. create schema
            DatabaseActions.CreateSchemaAction(connectionString, databaseName, createTablesSchemaFileName);

            // connect to database to be able to write objects e.g. when importing project
            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
            {
               {"connection.connection_string", connectionString}
            });
            // This must happen before ImportXmi, because entities created by the import need
            // DefaultCreatingDatabaseUserId already set.
            if (createDefaultUsers)
            {
               // prepare creating revision for created entities
               CreateRevisionEventHandlers.DefaultCreatingDatabaseUserId = Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.CoreUserActions.AddDatabaseUser(WindowsIdentity.GetCurrent().Name,
                                                                                                              null, null, true);
            }
            // 3. create content
            TemplateActions.ImportXmi(connectionString, databaseName, templateFileName);
            // finalize
            ProductDataGenerator.GenerateStereotypeDefinitions();
            // These users are added only after the template import and stereotype generation. The
            // current Windows account is added a second time here, with different arguments than
            // the first call.
            if (createDefaultUsers)
            {
               Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.CoreUserActions.AddDatabaseUser(WindowsIdentity.GetCurrent().Name, null, string.Empty, false);
               Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.CoreUserActions.AddDatabaseUser("Administrator", "Admin", string.Empty, false);
            }
         }
         catch (Exception createDbEx)
         {
            // Rollback is best effort. A failure while dropping is reported together with the
            // original error, not instead of it.
            try
            {
               // rollback -> delete database if it is a new database
               if (dbCreationMode == AdministrationService.DbCreationMode.CreateNewDatabase)
               {
                  DatabaseActions.DropDatabaseAction(masterDbConnectionString, databaseName);
               }
            }
            catch (Exception deleteDbEx)
            {
               // Both messages are joined with a newline, and the original creation exception
               // stays the inner exception.
               throw new Exception(createDbEx.Message + "\n" + deleteDbEx.Message, createDbEx);
            }
            // The bare throw rethrows the original exception with its stack trace when the
            // rollback succeeded or was not needed.
            throw;
         }
      }

      /// <summary>
      /// Same as RunCreateDatabaseActions with createDefaultUsers forced to true, after making sure
      /// localization resources are loaded.
      /// </summary>
      internal void RunCreateDatabaseActionsAndAddDefaultCodeUsers(EndpointInformation endpointInformation,
                                                             string masterDbConnectionString,
                                                             string connectionString,
                                                             string databaseName,
                                                             AdministrationService.DbCreationMode dbCreationMode,
                                                             string templateFileName)
      {
         // The localization manager is created lazily, and an existing instance is reused.
         if (LocalizationManager.Instance == null)
         {
            LocalizationManager.Instance = new LocalizationManager();
         }

         if (LocalizationManager.Instance.LocalizationProvider == null)
         {
            // This block runs only while no provider is set, so repeated calls in the same
            // AppDomain do not reload resources.
            LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();                            // hard coded provider
            // The culture must be set before loading, because its IETF language tag selects which
            // resources are loaded.
            System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;
            // Constructing an Application makes it Application.Current, whose Resources dictionary
            // receives the strings. Only one Application can exist per AppDomain, hence the check.
            if (Application.Current == null) { new Application(); }
            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);                        
         } 
         RunCreateDatabaseActions(endpointInformation, masterDbConnectionString, connectionString, databaseName, dbCreationMode, templateFileName, createDefaultUsers: true);
      }

      /// <summary>
      /// Delegates to CoreUserActions, which connects with the given connection string itself, so
      /// no prior connection is needed.
      /// </summary>
      public void RunAddDatabaseUserWithEmailLoginAction(string connectionString, string emailLogin, string password, string fullname)
      {
         CoreUserActions.ConnectToDBAndAddDatabaseUser(connectionString, emailLogin, password, fullname);
      }

      public void EnableRevisionHandling()
      {
         CreateRevisionEventHandlers.EnableRevisionHandling();
      }

      /// <summary>
      /// Performs the same one-time localization setup as
      /// RunCreateDatabaseActionsAndAddDefaultCodeUsers and then delegates the import, including
      /// the optional shift to the present, to TemplateActions.
      /// </summary>
      internal void ImportProjectFromXmi(string connectionString,
         string templateFileName,
         string projectName,
         string projectShortName,
         ProjectKind? projectKind,
         bool moveProjectToPresent)
      {
         if (LocalizationManager.Instance == null)
         {
            LocalizationManager.Instance = new LocalizationManager();
         }

         if (LocalizationManager.Instance.LocalizationProvider == null)
         {
            LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();                                          // hard coded provider
            System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;
            if (Application.Current == null) { new Application(); }
            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
         }
         TemplateActions.ImportProjectFromXmi(connectionString, templateFileName, projectName, projectShortName, projectKind, moveProjectToPresent);
      }

      /// <summary>
      /// Shifts all activities of the named project by whole days so that its earliest root
      /// activity starts on the given date, then lets the scheduler recompute the plan. All of this
      /// runs in one serializable transaction.
      /// </summary>
      internal void MoveProjectToDate(string connectionString, string projectName, DateTime date)
      {
         if (LocalizationManager.Instance == null)
         {
            LocalizationManager.Instance = new LocalizationManager();
         }

         if (LocalizationManager.Instance.LocalizationProvider == null)
         {
            LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();                                          // hard coded provider
            System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;
            if (Application.Current == null) { new Application(); }
            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
         }

         try
         {
            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
            {
               {"connection.connection_string", connectionString}
            });

            using (RiaSession session = new RiaSession(new SessionInfo()))
            {
               // The transaction is serializable so no concurrent change can slip between reading
               // the dates and committing the shifted ones.
               session.BeginTransaction(System.Data.IsolationLevel.Serializable);
               // All projects are loaded and then filtered in memory. The name match ignores case
               // under the invariant culture, and the first match wins.
               Project project = session.GetNHibernateSession().CreateCriteria(typeof(Project)).List<Project>().FirstOrDefault(proj => proj.Name.Equals(projectName, StringComparison.InvariantCultureIgnoreCase));
               // An unknown project name returns silently without error. The session is still
               // disposed by the using block.
               if (project == null) { return; }

               // Min throws on an empty sequence, so a project without root activities ends up in
               // the catch block as a failed move.
               DateTime oldProjectStartTime = project.RootActivities.Select(a => a.StartDate).Min();
               // Only the day changes; the earliest start keeps its time of day. For example, an
               // earliest start at 08:30 on day D with a target of day D+5 gives D+5 08:30.
               DateTime newProjectStartTime = date.Date.Add(oldProjectStartTime.TimeOfDay);
               // Both sides are truncated to dates, so the delta is a whole number of days, such
               // as 5.0 in the example above, or a negative number when moving backwards.
               double deltaInDays = newProjectStartTime.Date.Subtract(oldProjectStartTime.Date).TotalDays;

               foreach (Activity activity in project.GetActivitiesWithChildren(session))
               {
                  // An activity is shifted only if its HierarchicalOwnerId begins with the
                  // HierarchicalOwnerId of one of the root activities. Activities outside every
                  // root's hierarchy keep their dates.
                  if (project.RootActivities.Any(r => activity.HierarchicalOwnerId.StartsWith(r.HierarchicalOwnerId)))
                  {
                     // A restriction date is optional and is shifted only when present, so null
                     // stays null.
                     if (activity.RestrictionDate.HasValue) { activity.RestrictionDate = activity.RestrictionDate.Value.AddDays(deltaInDays); }
                     activity.StartDate = activity.StartDate.AddDays(deltaInDays);
                     activity.EndDate = activity.EndDate.AddDays(deltaInDays);
                  }
               }

               // Rescheduling runs after all dates are shifted, so the scheduler starts from the
               // moved dates. It receives no view data and no filters.
               ModelServiceFactory.ExecuteCommand(session, ACTIVITY_SERVICE_ID, "RescheduleProject", project, Enumerable.Empty<ViewData>(), Enumerable.Empty<Ixtevo.RiaFramework.RiaFilter.Filter>());
               // Pending changes are flushed into the open transaction before it is committed.
               session.Flush();
               session.Commit();
            }
         }
         catch (Exception ex)
         {
            // Any failure, including connection or scheduling errors, is replaced by one localized
            // message, with the cause kept as the inner exception.
            string errorMessage = string.Format("_MESSAGE_|MoveProjectToDate_Failed");
            errorMessage = LocalizationManager.Instance.Localize(errorMessage, true, false, false) as string;
            throw new Exception(errorMessage, ex);
         }
      }
   }
}
