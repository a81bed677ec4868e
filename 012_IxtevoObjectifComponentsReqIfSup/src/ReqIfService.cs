/*
 * Serves the ReqIF import and export dialogs as one command service: ExecuteCommand routes each
 * operation id to a method that builds a view for the next dialog step or performs the import or
 * export. Import runs QueryReqIfImportView, QueryImportMappingView, then
 * ShowDifferencesFromReqIfToProject, which stores the prepared ReqIfExportImport under the session
 * key "ActiveReqIfExportImport", and finally ImportReqIF, which needs that stored object. Export
 * runs QueryReqIfExportExchangeView, QueryReqIfExportSelectElementsView, QueryExportMappingView,
 * which expands the selection and serializes it into ElementsToExport, and ExportReqIF, which
 * reads that text back. Per-user, per-project settings entities remember the last choices between
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup;
using RpClassAttributeType = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfAttributeType;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices
{
    /// <summary>
    /// Stateless apart from its two rights constants, so every piece of state between dialog steps
    /// travels in the view data or in the extended session data entry shared by the import steps.
    /// </summary>
    public class ReqIfService : IModelService
    {
        /// <summary>
        /// Passed to ExportImportRightsHelper.VerifyExportImportRights at the start of ExportReqIF,
        /// which then does no further work unless the check passes.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT = ExportImportRights.ReqIfExport;
        /// <summary>
        /// Checked in ShowDifferencesFromReqIfToProject, the step that stores the import state
        /// later used by ImportReqIF.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT = ExportImportRights.ReqIfImport;

        /// <summary>
        /// Builds the mapping step of the import dialog from the first input view, which must be a
        /// ReqIfImportDialogImportViewData; an empty input list throws ArgumentException and a view
        /// of another type fails on the cast. Every collection shown to the user for mapping comes
        /// from the active project.
        /// </summary>
        public ViewData QueryImportMappingView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReqIfImportDialogImportViewData importView = (ReqIfImportDialogImportViewData)inputViewDatas.FirstOrDefault();
            if (importView == null) throw new ArgumentException();

            var project = session.GetProjectOrDefault();
            if (project == null) throw new Exception("Context project not found.");

            var mappingView = ViewDataServiceFactory.InitViewData<ReqIfImportDialogMappingViewData>(session);
            // The import variants pass ignoreEmptyStatemachine false, so a CurrentState
            // pseudo-property is added even when a stereotype has no context state machine; the
            // export view passes true instead.
            mappingView.SpecificationStereoTypeViews = GetStereotypes<Specification>(session, project, true, false);
            mappingView.RequirementStereoTypeViews = GetStereotypes<Requirement>(session, project, true, false);
            mappingView.RelationshipStereoTypeViews = GetRelationshipStereotypes(session, project, false);
            // Relation groups are listed without the CurrentState entry because addCurrentState is
            // false here.
            mappingView.RelationGroupStereoTypeViews = GetStereotypes<RelationGroup>(session, project, false, false);
            mappingView.SpecificationPropertyViews = GetInstanceProperties<Specification>(session);
            mappingView.RequirementPropertyViews = GetInstanceProperties<Requirement>(session);
            mappingView.RelationshipPropertyViews = GetInstanceProperties<IDomainDependency>(session);
            mappingView.RelationGroupPropertyViews = GetInstanceProperties<RelationGroup>(session);
            // With no mapping selected AvailableSpecTypeMappings stays as InitViewData left it; a
            // selected id that no longer resolves to an entity aborts the step.
            if (importView.SelectedMappingId != null)
            {
                ReqIfMapping mapping = session.QueryEntity<ReqIfMapping>(importView.SelectedMappingId);
                if (mapping == null) throw new Exception("Mapping was deleted.");

                IEnumerable<SpecTypeMappingViewData> defaultMapping = ReqIfMappingService.ReadMappings(mapping);
                mappingView.AvailableSpecTypeMappings = new ViewDataCollection<SpecTypeMappingViewData>(defaultMapping.ToList());
            }

            return mappingView;
        }

        /// <summary>
        /// Resolves each name in the fixed list of valid relationship stereotypes to its global
        /// stereotype, keeping list order, and decorates the views with the CurrentState entry.
        /// </summary>
        private ViewDataCollection<ReqIfStereoTypeViewData> GetRelationshipStereotypes(RiaSession session, Project project, bool ignoreEmptyStatemachine)
        {
            List<IStereoType> stereotypes = new List<IStereoType>();
            foreach (string name in Mapping.Constants.ValidIxteVoReqIfRelationshipStereotypes)
            {
                // The result of the lookup is added as is, so a name with no matching global
                // stereotype puts whatever the lookup returns into the list handed to
                // QueryViewDataCollection.
                stereotypes.Add(session.GetGlobalStereoTypeByName(name));
            }

            var stereotypeViews = session.QueryViewDataCollection<ReqIfStereoTypeViewData>(stereotypes);
            AddCurrentStateProperty(session, stereotypeViews.Items, ignoreEmptyStatemachine);

            return stereotypeViews;
        }

        /// <summary>
        /// Lists the mappable properties of entity wrapper type T with their ReqIF datatype codes;
        /// T that does not implement IDomainEntityWrapper yields an empty collection.
        /// </summary>
        private ViewDataCollection<ReqIfDomainElementPropertyViewData> GetInstanceProperties<T>(RiaSession session)
        {
            var propertyViews = new List<ReqIfDomainElementPropertyViewData>();
            var propertyInfos = GetEntityWrapperInstancePropertyInfos(typeof(T)).ToList();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // the reqif identifier should not be changed by the user, 
                // so it must not be possible to map it in the mapping dialog
                if (propertyInfo.Name == "ReqIfIdentifier") continue;
                // The alternative ReqIF id is excluded for the same reason as the identifier
                // above, so neither name can ever appear as a mapping target.
                if (propertyInfo.Name == "ReqIfAlternativeID") continue;

                propertyViews.Add(new ReqIfDomainElementPropertyViewData
                {
                    Name = propertyInfo.Name,
                    PropertyType = GetPropertyType(propertyInfo)
                });
            }

            return new ViewDataCollection<ReqIfDomainElementPropertyViewData>(propertyViews);
        }

        /// <summary>
        /// Maps a property to a ReqIF attribute type code. The RTF test runs first so an RTF
        /// property becomes XHTML even though its CLR type would match a later branch such as
        /// string.
        /// </summary>
        private long GetPropertyType(PropertyInfo propertyInfo)
        {
            if (PropertyHelper.IsRtfProperty(propertyInfo))
            {
                return (long)RpClassAttributeType.XHTML;
            }

            if (propertyInfo.PropertyType == typeof(string))
            {
                // strings are used for textual
                return (long)RpClassAttributeType.String;
            }
            else if (propertyInfo.PropertyType == typeof(double))
            {
                return (long)RpClassAttributeType.Real;
            }
            else if (propertyInfo.PropertyType == typeof(long))
            {
                // Only exact CLR types match: an int or decimal property is neither long nor
                // double and falls through to the NotSupportedException, which aborts the whole
                // dialog step that asked for the property list.
                return (long)RpClassAttributeType.Integer;
            }
            else if (propertyInfo.PropertyType == typeof(DateTime))
            {
                return (long)RpClassAttributeType.Date;
            }
            else if (propertyInfo.PropertyType == typeof(bool))
            {
                return (long)RpClassAttributeType.Boolean;
            }
            else
            {
                throw new NotSupportedException(string.Format("The type '{0}' is not supported.", propertyInfo.PropertyType));
            }
        }


        /// <summary>
        /// Lazy iterator: nothing is reflected or queried until the caller enumerates. A wrapper
        /// type is swapped for the entity type named by its DomainEntityWrapperAttribute, and only
        /// IDomainElement or IDomainDependency are accepted; any other wrapper yields no properties
        /// at all.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetBuildInPropertyInfos(RiaSession session, Type type)
        {
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
            {
                DomainEntityWrapperAttribute domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);
                if (domainEntityWrapperAttribute.EntityType != typeof(IDomainElement) &&
                    domainEntityWrapperAttribute.EntityType != typeof(IDomainDependency))
                {
                    yield break;
                }

                type = domainEntityWrapperAttribute.EntityType;
            }

            // query only over public declared properties, because only these can be configured in 
            // the mapping and can be deserialized.
            // do not query static properties
            foreach (PropertyInfo propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance))
            {
                // Each property is tested against the live NHibernate session factory, so
                // enumerating requires an open session whose mappings include the type.
                if (IsQueryableProperty(session.GetNHibernateSession().SessionFactory, type, propertyInfo))
                {
                    yield return propertyInfo;
                }
            }
        }

        /// <summary>
        /// Decides whether a property can be read with a plain query. Rejected: references to
        /// ILifecycle entities or wrappers, generic collections of them, and generic collections
        /// with more than one type argument (such as a dictionary). Non-generic collections pass
        /// the second test.
        /// </summary>
        private static bool IsQueryableProperty(ISessionFactory sessionFactory, Type type, PropertyInfo propertyInfo)
        {
            if (typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(propertyInfo.PropertyType) ||
                typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.PropertyType))
            {
                return false;
            }

            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(propertyInfo.PropertyType) &&
                propertyInfo.PropertyType.IsGenericType)
            {
                Type[] genericArguments = propertyInfo.PropertyType.GetGenericArguments();
                // Checking Length before indexing matters: a two-argument generic would otherwise
                // have only its first argument inspected.
                if (genericArguments.Length != 1 ||
                    typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(genericArguments[0]) ||
                    typeof(IDomainEntityWrapper).IsAssignableFrom(genericArguments[0]))
                {
                    return false;
                }
            }

            // in NHibernate the ILifeCycle properties are saved in a separate table with 
            // different column names - so in this case it does not worth to execute the query
            // because mostly it fails with an exception.
            if (typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(type) &&
                string.IsNullOrEmpty(
                    TryGetPropertyColumnNames((NHibernate.Persister.Entity.AbstractEntityPersister)sessionFactory.GetClassMetadata(type), propertyInfo.Name).FirstOrDefault()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns any exception from the persister lookup into an empty array, so the caller sees
        /// "no columns" instead of a failure.
        /// </summary>
        private static string[] TryGetPropertyColumnNames(NHibernate.Persister.Entity.AbstractEntityPersister abstractEntityPersister, string propertyName)
        {
            try
            {
                return abstractEntityPersister.GetPropertyColumnNames(propertyName);
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Returns public instance properties declared on the type itself, not inherited ones, that
        /// carry exactly one DomainElementPropertyAttribute (attribute inheritance is not
        /// considered). The result is a deferred LINQ query, which GetInstanceProperties
        /// materializes with ToList.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetEntityWrapperInstancePropertyInfos(Type entityWrapperType)
        {
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityWrapperType))
            {
                return entityWrapperType.GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)
                    .Where(pi => pi.GetCustomAttributes(typeof(DomainElementPropertyAttribute), false).Count() == 1);
            }
            else
            {
                return new List<PropertyInfo>();
            }
        }

        /// <summary>
        /// Builds a one-root stereotype list: the project's stereotype for the wrapper type T.
        /// Sub-stereotypes come from the view collection's SubStereotypes, which
        /// AddCurrentStateProperty then walks.
        /// </summary>
        private ViewDataCollection<ReqIfStereoTypeViewData> GetStereotypes<T>(RiaSession session, Project project, bool addCurrentState, bool ignoreEmptyStatemachine)
        {
            List<IStereoType> stereotypes = new List<IStereoType>();
            stereotypes.Add(project.GetStereoTypeByType(session, typeof(T)));

            var stereotypeViews = session.QueryViewDataCollection<ReqIfStereoTypeViewData>(stereotypes);
            if (addCurrentState)
            {
                AddCurrentStateProperty(session, stereotypeViews.Items, ignoreEmptyStatemachine);
            }

            return stereotypeViews;
        }

        /// <summary>
        /// Adds a synthetic CurrentState enumeration to each stereotype view, recursing into
        /// SubStereotypes first so every level of the tree is handled. The enumeration's values are
        /// the states of the stereotype's context state machine in the project, each carrying the
        /// state's name and Uuid.
        /// </summary>
        private void AddCurrentStateProperty(RiaSession session, IEnumerable<ReqIfStereoTypeViewData> stereotypeViews, bool ignoreEmptyStatemachine)
        {
            // GetProject is resolved once for the whole subtree; the recursive calls resolve it
            // again for their own level.
            Project project = session.GetProject();
            foreach (ReqIfStereoTypeViewData stereotypeView in stereotypeViews)
            {
                AddCurrentStateProperty(session, stereotypeView.SubStereotypes.Items, ignoreEmptyStatemachine);

                var stereotype = session.QueryEntity<IStereoType>(stereotypeView.EntityId);
                IStateMachine curStateMachineForRequirements = stereotype.GetContextStateMachine(session, project);
                // When empty state machines are ignored and none exists, the stereotype gets no
                // CurrentState entry, although its sub-stereotypes were already processed above.
                if (ignoreEmptyStatemachine && curStateMachineForRequirements == null) continue;

                ReqIfPropertyTypeViewData currentStateProperty = new ReqIfPropertyTypeViewData
                {
                    Name = "CurrentState",
                    //  special entry, must not be a real attribute of the stereotype, but it 
                    // will be fetched afterwards from the context state machine
                    PropertyType = (long)RpClassAttributeType.Enumeration,
                    IsCurrentState = true
                };

                if (curStateMachineForRequirements != null)
                {
                    // The property carries the state machine's Uuid and each enum value the
                    // state's Uuid, so a mapped CurrentState can be tied back to concrete states
                    // rather than names alone.
                    currentStateProperty.Uuid = curStateMachineForRequirements.Uuid;
                    List<ReqIfEnumValueViewData> enumValueViews = new List<ReqIfEnumValueViewData>();
                    // OfType skips entries of States that are not IState, so the enum lists only
                    // real states, in collection order.
                    foreach (var curState in curStateMachineForRequirements.States.OfType<IState>())
                    {
                        enumValueViews.Add(new ReqIfEnumValueViewData
                        {
                            Name = curState.Name,
                            Uuid = curState.Uuid
                        });
                    }
                    currentStateProperty.EnumValues = new ViewDataCollection<ReqIfEnumValueViewData>(enumValueViews);
                }
                // Short-circuit evaluation matters: with ignoreEmptyStatemachine false the
                // EnumValues collection is never read, so a property without a state machine
                // (EnumValues not set here) is still added. With true, a state machine that has no
                // states adds nothing; for example a machine with 0 states is skipped, one with 3
                // states adds a 3-value enumeration.
                if (!ignoreEmptyStatemachine || currentStateProperty.EnumValues.Items.Count > 0)
                    stereotypeView.PropertyTypes.Add(currentStateProperty);
            }
        }

        /// <summary>
        /// Single entry point for the client: the operation id string selects the handler and the
        /// same four arguments are passed through unchanged. An id not listed here throws, so a new
        /// operation needs its own case.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            switch (operationId)
            {
                case "QueryImportMappingView":
                    result = QueryImportMappingView(session, contextEntity, inputViewDatas, filter);
                    break;

                case "ImportReqIF":
                    result = ImportReqIF(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryReqIfImportView":
                    result = QueryReqIfImportView(session, contextEntity, inputViewDatas, filter);
                    break;

                case "ShowDifferencesFromReqIfToProject":
                    result = ShowDifferencesFromReqIfToProject(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryConflictDetail":
                    result = QueryConflictDetail(session, contextEntity, inputViewDatas, filter);
                    break;

                case "ExportReqIF":
                    result = ExportReqIF(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryReqIfExportExchangeView":
                    result = QueryReqIfExportExchangeView(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryReqIfExportSelectElementsView":
                    result = QueryReqIfExportSelectElementsView(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryExportMappingView":
                    result = QueryExportMappingView(session, contextEntity, inputViewDatas, filter);
                    break;

                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Performs the import in two separate sessions and transactions. The first saves the
        /// mapping and commits it on its own; the second saves the user's settings and, only if at
        /// least one conflict entity is set to override the target, creates the ReqIfExchange,
        /// applies the file to the project and commits. Both commits report their modified entity
        /// ids back to the calling session.
        /// </summary>
        public ViewData ImportReqIF(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Expects exactly this order of inputs: the mapping view first and the conflict
            // browser second; other orders fail on the casts.
            ReqIfImportDialogMappingViewData mappingView = (ReqIfImportDialogMappingViewData)inputViewDatas.First();
            ConflictBrowserViewData conflictBrowser = (ConflictBrowserViewData)inputViewDatas.ElementAt(1);

            ReqIfExportImport importAsync = null;

            try
            {
                // The session entry is written by ShowDifferencesFromReqIfToProject, so calling
                // this without the preceding difference step fails here; the finally block still
                // runs and deletes the file named by the conflict browser.
                if (!session.TryGetExtendedSessionData("ActiveReqIfExportImport", out importAsync))
                    throw new ArgumentException("ActiveReqIfExportImport is not set.");
                string reqifFilePath = conflictBrowser.FilePath;


                EntityId mappingId = null;
                ImportLogDialogData resultView;

                using (RiaSession s = new RiaSession(session.SessionInfo, session.Identity))
                {
                    try
                    {
                        // Wraps the stored import object in a new instance bound to the fresh
                        // session s, which replaces importAsync, so the cleanup in finally sees
                        // the latest wrapper and its ImportContext.
                        importAsync = new ReqIfExportImport(s, importAsync);
                        s.BeginTransaction(IsolationLevel.Snapshot);

                        // The returned id is the only link to the mapping in the second session,
                        // which loads it again by id.
                        mappingId = UpdateMappings(s, s.GetProject(), mappingView, reqifFilePath, importAsync);

                        //commit transaction
                        s.Commit();
                        session.AddModifiedEntities(s.GetModifiedEntityIds().ToArray());
                    }
                    catch
                    {
                        // Rolls back and rethrows, so the second phase never runs after a failed
                        // mapping update.
                        s.Rollback();
                        throw;
                    }
                }

                // Created before the second phase so an import that has nothing to override still
                // returns a log view, just without LogText.
                resultView = session.InitViewData<ImportLogDialogData>();

                using (RiaSession s = new RiaSession(session.SessionInfo, session.Identity))
                {
                    try
                    {
                        importAsync = new ReqIfExportImport(s, importAsync);
                        s.BeginTransaction(IsolationLevel.Snapshot);
                        ReqIfMapping mapping = s.QueryEntity<ReqIfMapping>(mappingId);
                        SaveImportSettings(s, mapping, mappingView);

                        // Copies the user's per-conflict decisions from the browser view into the
                        // import context; EntitiesToMerge is read afterwards to decide whether
                        // anything is written.
                        ConflictBrowserBuilder.UpdateConflictsToImport(conflictBrowser.ConflictEntities.Items, importAsync.ImportContext);
                        if (importAsync.ImportContext.EntitiesToMerge.Any(c => c.OverrideTarget))
                        {
                            // The exchange is placed in the package returned by the import
                            // context; CreateReqIfExchange reads the header from the same file
                            // before the full import below.
                            ReqIfExchange reqIfExchange = CreateReqIfExchange(s, importAsync.ImportContext.QueryReqIfExchangePackage(), reqifFilePath, importAsync);

                            importAsync.ImportContext.ReqIfExchange = reqIfExchange;
                            reqIfExchange.ReqIfMapping = mapping;

                            // create the log to show to the user
                            using (var stream = new FileStream(reqifFilePath, FileMode.Open))
                            {
                                // import in the database
                                importAsync.UpdateProjectFromReqIfStream(s, stream);

                                resultView.LogText = importAsync.ImportLog.ToHtml();
                                s.Flush();
                            }

                            // Saved after the import so the exchange object updated during
                            // UpdateProjectFromReqIfStream is persisted in the same transaction as
                            // the project changes.
                            s.SaveOrUpdate(importAsync.ImportContext.ReqIfExchange);

                            s.Commit();
                            session.AddModifiedEntities(s.GetModifiedEntityIds().ToArray());
                        }
                    }
                    catch
                    {
                        s.Rollback();
                        throw;
                    }
                }

                return resultView;
            }
            finally
            {
                // delete the import archive folder
                if (importAsync != null && !string.IsNullOrEmpty(importAsync.ImportContext.ExtractedArchiveDirectory))
                {
                    Directory.Delete(importAsync.ImportContext.ExtractedArchiveDirectory, true);
                }
                else
                {
                    // delete the reqif file because wanted to delete file after import
                    // but because of exceptions this does not happen always
                    // so to be sure the file cleanup is placed here
                    File.Delete(conflictBrowser.FilePath);
                }
            }
        }

        /// <summary>
        /// Stores the user's last import choices for the current project, creating the settings
        /// entity on first use. The settings are matched by parsing ProjectUuid with AreEqual, so
        /// an unparsable stored value never matches and leads to a new settings entity.
        /// </summary>
        private void SaveImportSettings(RiaSession session, ReqIfMapping mapping, ReqIfImportDialogMappingViewData mappingViewData)
        {
            Project project = session.GetProject();
            DatabaseUser databaseUser = session.GetDatabaseUser();

            ReqIfImportSettings settings = databaseUser.GetReqIfImportSettings(session).FirstOrDefault(cur => AreEqual(project.Uuid, cur.ProjectUuid));
            if (settings == null)
            {
                settings = new ReqIfImportSettings(session)
                {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ReqIfImportSettings)),
                    DatabaseUser = databaseUser,
                    ProjectUuid = project.Uuid.ToString()
                };
            }

            // Ids from the view are stored as Uuid strings; QueryReqIfImportView later resolves
            // them back with QueryElementByUuid and GetEntityId.
            settings.SelectedMappingUuid = mapping.Instance.Uuid.ToString();
            settings.LastDirectory = mappingViewData.LastDirectory;
            var reqifPackage = session.QueryEntity<IElement>(mappingViewData.ReqIfExchangePackageId);
            // A package id that no longer resolves stores null, which QueryReqIfImportView's
            // Guid.TryParse rejects, leaving that field empty next time.
            settings.ReqIfExchangePackageUuid = reqifPackage != null ? reqifPackage.Uuid.ToString() : null;
            var stateMachinesPackage = session.QueryEntity<IElement>(mappingViewData.StatemachinesPackageId);
            settings.StateMachinesPackageUuid = stateMachinesPackage != null ? stateMachinesPackage.Uuid.ToString() : null;
            var requirementsPackage = session.QueryEntity<IElement>(mappingViewData.RequirementsPackageId);
            settings.RequirementsPackageUuid = requirementsPackage != null ? requirementsPackage.Uuid.ToString() : null;
            var specificationsPackage = session.QueryEntity<IElement>(mappingViewData.SpecificationsPackageId);
            settings.SpecificationsPackageUuid = specificationsPackage != null ? specificationsPackage.Uuid.ToString() : null;
            var relationGroupsPackage = session.QueryEntity<IElement>(mappingViewData.RelationGroupsPackageId);
            settings.RelationGroupsPackageUuid = relationGroupsPackage != null ? relationGroupsPackage.Uuid.ToString() : null;

            session.SaveOrUpdate(settings);
        }

        /// <summary>
        /// Creates and saves a ReqIfExchange described by the header of the ReqIF file, then copies
        /// the file's tool extensions into a file-stream property of the new exchange. A file
        /// without a header aborts before anything is created.
        /// </summary>
        private ReqIfExchange CreateReqIfExchange(RiaSession session, IPackage targetPackage, string reqIfFilePath, ReqIfExportImport import)
        {
            ReqIFHeader header = import.ReadReqIfHeader(reqIfFilePath);
            if (header == null) throw new Exception(string.Format("Header not found in file '{0}'", reqIfFilePath));
            // The header title becomes the exchange name, made unique by the overload below; an
            // empty title falls back to the default name there.
            ReqIfExchange reqIfExchange = CreateReqIfExchange(session, targetPackage, header.Title);
            if (header != null)
            {
                reqIfExchange.Description = header.Comment;
                reqIfExchange.RepositoryId = header.RepositoryId;
                reqIfExchange.ReqIfToolId = header.ReqIFToolId;
                reqIfExchange.SourceToolId = header.SourceToolId;
            }

            // Save must come before the property lookup and Flush, since the tool-extension
            // property belongs to this exchange.
            session.Save(reqIfExchange);
            // create the entity for the file stream of the tool extensions
            IDomainElementProperty domainElementProperty = reqIfExchange.GetReqIFToolExtensionsProperty(true);
            session.Flush(); // otherwise the id of the domain element property is empty and cannot be retrieved
            // copy the tool extensions
            using (Stream inputStream = domainElementProperty.GetFileStream("ValueAsFileStream", false, FileAccess.Write))
            {
                import.CopyToolExtensions(reqIfFilePath, inputStream);
            }

            return reqIfExchange;
        }

        /// <summary>
        /// Builds an unsaved ReqIfExchange in targetPackage with a fresh ReqIF identifier, the
        /// current local time and the product name as both source and ReqIF tool id. The caller
        /// saves it. A null package throws ArgumentNullException; an empty title becomes "ReqIf
        /// Exchange".
        /// </summary>
        private ReqIfExchange CreateReqIfExchange(RiaSession session, IPackage targetPackage, string title)
        {
            if (targetPackage == null)
            {
                throw new ArgumentNullException("targetPackage");
            }

            if (string.IsNullOrEmpty(title))
            {
                title = "ReqIf Exchange";
            }

            // Loads all exchanges below the current context so their names can be checked. The
            // LIKE pattern is the context's HierarchicalOwnerId followed by "_%", where "_" is the
            // SQL one-character wildcard, so only ids at least one character longer than the
            // context's own match; the context element itself is excluded.
            var exchanges = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .SetResultTransformer(new DistinctRootEntityResultTransformer())
                .Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "_%"))
                .Add(Restrictions.Eq("SubtypeName", typeof(ReqIfExchange).FullName))
                .SetFetchMode("DomainElementProperties", NHibernate.FetchMode.Eager)
                .List<IDomainElement>()
                .Select(cur => new ReqIfExchange(session, cur)).ToList();
            // make sure that the name is unique
            ReqIfExchange reqIfExchange = new ReqIfExchange(session)
            {
                Name = GetUniqueName(title, exchanges.Select(cur => cur.Name)),
                StereoType = session.GetGlobalStereoTypeByType(typeof(ReqIfExchange)),
                Package = targetPackage,
                Identifier = ReqIfAttributeHelper.CreateNewReqIfIdentifier(),
                CreationTime = DateTime.Now,
                SourceToolId = ProductInfo.ProductName,
                ReqIfToolId = ProductInfo.ProductName,
            };

            return reqIfExchange;
        }

        /// <summary>
        /// Returns newName unchanged when no existing name equals it ignoring case; otherwise
        /// appends " (n)" with n counting up from 1. Example: with "ReqIf Exchange" and "reqif
        /// exchange (1)" present, "ReqIf Exchange (1)" collides, so "ReqIf Exchange (2)" is
        /// returned. existingNames is enumerated again on every try, so callers pass a materialized
        /// sequence.
        /// </summary>
        private string GetUniqueName(string newName, IEnumerable<string> existingNames)
        {
            if (existingNames.All(cur => !cur.Equals(newName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return newName;
            }
            else
            {
                int counter = 0;
                while (true)
                {
                    // The loop has no upper bound; it ends only when a free suffix is found, which
                    // happens after at most one try more than the number of existing names.
                    string curName = string.Format("{0} ({1})", newName, counter + 1);
                    if (existingNames.All(cur => !cur.Equals(curName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return curName;
                    }

                    counter++;
                }
            }
        }

        /// <summary>
        /// Shows the details of one conflict; an input that is not a ConflictEntityInformationData
        /// is passed on as null.
        /// </summary>
        public ViewData QueryConflictDetail(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return ConflictBrowserBuilder.QueryEntityConflictDetail(session, inputViewDatas.FirstOrDefault() as ConflictEntityInformationData);
        }

        /// <summary>
        /// Prepares an import: initializes the import context from the mapping view, unpacks a
        /// .reqifz archive if needed, and compares the ReqIF content with the project. When there
        /// are differences and the conflict browser can be built, the prepared import object is
        /// stored in the session for ImportReqIF and the browser is returned; in every other case
        /// the result is null.
        /// </summary>
        public ViewData ShowDifferencesFromReqIfToProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT);

            ReqIfImportDialogMappingViewData mappingViewData = (ReqIfImportDialogMappingViewData)inputViewDatas.First();
            // Uses its own session, so the comparison does not touch the caller's session state;
            // only the extended session data entry is written to the caller's session.
            using (RiaSession s = new RiaSession(session.SessionInfo, session.Identity))
            {
                try
                {
                    ReqIfExportImport reqIfExportImport = new ReqIfExportImport(s);
                    reqIfExportImport.InitImportContext(mappingViewData);
                    Project curProject = s.GetProjectOrDefault();
                    // The "_MESSAGE_|" prefix followed by a key is the convention these exceptions
                    // use for client-side messages; the same form appears below.
                    if (curProject == null) throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_NoActiveProject");

                    string reqifFilePath = mappingViewData.FilePath;
                    if (mappingViewData.IsReqIfArchive)
                    {
                        // The extraction folder is named after the archive, for example
                        // "spec.reqifz" gives "<temp>/spec"; if that folder already exists a
                        // random name is used so earlier extractions are never mixed in.
                        string tempDirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(mappingViewData.FilePath));
                        if (Directory.Exists(tempDirectoryPath))
                        {
                            // in this case the target directory has to be unique
                            tempDirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        }

                        // unzip reqifz
                        using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(mappingViewData.FilePath))
                        {
                            zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
                            zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
                            // Every entry is checked before ExtractAll, so a rejected archive
                            // leaves nothing written to disk.
                            VerifyArchiveEntriesStayInDirectory(zip, tempDirectoryPath);
                            zip.ExtractAll(tempDirectoryPath);

                            // search for the .reqif file in the root direcory of the archive
                            reqifFilePath = Directory.GetFiles(tempDirectoryPath).FirstOrDefault(cur => Path.GetExtension(cur).ToLower() == ".reqif");
                            if (string.IsNullOrEmpty(reqifFilePath)) throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_NoReqIfOnTopLevel");
                        }

                        // Recorded in the import context so ImportReqIF's finally block deletes
                        // the whole folder, including the .reqif file it points to.
                        reqIfExportImport.ImportContext.ExtractedArchiveDirectory = tempDirectoryPath;
                    }

                    var remainingEntities = reqIfExportImport.FindDifferencesFromReqIfToProject(s, curProject, mappingViewData, reqifFilePath);
                    if (remainingEntities.Any())
                    {
                        ConflictBrowserViewData conflictBrowserView;

                        if (ConflictBrowserBuilder.QueryEntityConflictBrowser(s, remainingEntities, curProject, out conflictBrowserView))
                        {
                            conflictBrowserView.FilePath = reqifFilePath;

                            // The import object is handed to the next step only when there is
                            // something to show, so ImportReqIF after a "no differences" result
                            // finds no session entry.
                            session.SetExtendedSessionData("ActiveReqIfExportImport", reqIfExportImport);

                            return conflictBrowserView;
                        }
                    }
                }
                catch
                {
                    s.Rollback();
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Rejects the archive if any entry, once combined with the target directory and
        /// normalized, resolves outside that directory. The separator is appended so a sibling with
        /// the same prefix fails: for root "C:\Temp\spec\" an entry "..\spec2\x.reqif" resolves to
        /// "C:\Temp\spec2\x.reqif", which does not start with the root and throws. The comparison
        /// ignores case.
        /// </summary>
        private static void VerifyArchiveEntriesStayInDirectory(Ionic.Zip.ZipFile zip, string targetDirectory)
        {
            string rootPath = Path.GetFullPath(targetDirectory);
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                rootPath += Path.DirectorySeparatorChar;
            }

            foreach (Ionic.Zip.ZipEntry entry in zip)
            {
                string entryPath = Path.GetFullPath(Path.Combine(rootPath, entry.FileName));
                if (!entryPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception(string.Format("The archive entry '{0}' lies outside the extraction directory.", entry.FileName));
                }
            }
        }

        /// <summary>
        /// Creates a new mapping or loads the selected one, rewrites its Content from the user's
        /// mapping choices and the ReqIF file, saves and flushes it, and returns its entity id so
        /// another session can load it. A selected mapping that was deleted throws the message
        /// exception.
        /// </summary>
        private EntityId UpdateMappings(RiaSession session, Project project, ReqIfImportDialogMappingViewData mappingViewData, string reqifFilePath, ReqIfExportImport import)
        {
            ReqIfMapping mapping = null;
            if (mappingViewData.CreateNewMapping)
            {
                mapping = new ReqIfMapping(session)
                {
                    Name = mappingViewData.NewMappingName,
                    Project = project,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ReqIfMapping)),
                };
            }
            else
            {
                mapping = session.QueryEntity<ReqIfMapping>(mappingViewData.SelectedMappingId);
                if (mapping == null) throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_SelectedMappingNotFound");
            }

            ReqIfMappingService mappingService = new ReqIfMappingService(session, project);
            // Content holds the serialized form returned by UpdateMapping;
            // ReqIfMappingService.ReadMappings and BuildReqIfFileView read this content back.
            mapping.Content = mappingService.UpdateMapping(mapping, mappingViewData, reqifFilePath, import).ToString();
            session.SaveOrUpdate(mapping);
            session.Flush();

            return session.GetEntityId(mapping);
        }

        /// <summary>
        /// Compares a Guid with a stored string, returning false instead of throwing when the
        /// string is null or not a Guid.
        /// </summary>
        private static bool AreEqual(Guid guid, string guidString)
        {
            Guid testGuid;
            return Guid.TryParse(guidString, out testGuid) && guid == testGuid;
        }

        /// <summary>
        /// Builds the first import step: the project's mappings plus whatever this user chose last
        /// time for this project. Returns null without an active project. Each remembered choice is
        /// restored only if its stored Uuid still resolves, so deleted mappings or packages simply
        /// appear unselected.
        /// </summary>
        public ViewData QueryReqIfImportView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReqIfImportDialogImportViewData viewData = session.QueryViewData<ReqIfImportDialogImportViewData>(null);

            Project curProject = session.GetProjectOrDefault();
            if (curProject == null) return null;

            // evaluate the confiugrations for the project
            List<ReqIfMapping> mappings = curProject.GetReqIfMappings(session).ToList();
            viewData.ReqIfMappings = session.QueryViewDataCollection<ReqIfMappingViewData>(mappings);

            ReqIfImportSettings selectedMapping = session.GetDatabaseUser().GetReqIfImportSettings(session).FirstOrDefault(cur => AreEqual(curProject.Uuid, cur.ProjectUuid));
            if (selectedMapping != null)
            {
                // The mapping is looked up only among this project's mappings, so a stored Uuid of
                // a mapping from another project yields null.
                viewData.SelectedMappingId = GetEntityId(session, mappings.Select(cur => cur.Instance), selectedMapping.SelectedMappingUuid);
                viewData.LastDirectory = selectedMapping.LastDirectory;
                // Unlike the mapping, packages are looked up by Uuid across all elements through
                // QueryElementByUuid.
                IElement curElement = QueryElementByUuid(session, selectedMapping.ReqIfExchangePackageUuid);
                if (curElement != null)
                {
                    viewData.ReqIfExchangePackageId = session.GetEntityId(curElement);
                    viewData.ReqIfExchangePackageName = curElement.Name;
                }
                curElement = QueryElementByUuid(session, selectedMapping.StateMachinesPackageUuid);
                if (curElement != null)
                {
                    viewData.StatemachinesPackageId = session.GetEntityId(curElement);
                    viewData.StatemachinesPackageName = curElement.Name;
                }

                curElement = QueryElementByUuid(session, selectedMapping.RequirementsPackageUuid);
                if (curElement != null)
                {
                    viewData.RequirementsPackageId = session.GetEntityId(curElement);
                    viewData.RequirementsPackageName = curElement.Name;
                }

                curElement = QueryElementByUuid(session, selectedMapping.RelationGroupsPackageUuid);
                if (curElement != null)
                {
                    viewData.RelationGroupsPackageId = session.GetEntityId(curElement);
                    viewData.RelationGroupsPackageName = curElement.Name;
                }

                curElement = QueryElementByUuid(session, selectedMapping.SpecificationsPackageUuid);
                if (curElement != null)
                {
                    viewData.SpecificationsPackageId = session.GetEntityId(curElement);
                    viewData.SpecificationsPackageName = curElement.Name;
                }
            }

            return viewData;
        }

        /// <summary>
        /// Runs the export: checks export rights, saves the mapping, optionally creates a new
        /// ReqIfExchange, saves the user's export settings, writes the ReqIF content into memory
        /// and then into a temporary file whose path is returned as StringResult for the client to
        /// fetch.
        /// </summary>
        public ViewData ExportReqIF(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT);

            ReqIfExportDialogMappingViewData mappingViewData = (ReqIfExportDialogMappingViewData)inputViewDatas.First();
            Project project = session.GetProjectOrDefault();
            // The exchange selected in the dialog; it is used as the source of tool extensions and
            // passed to Export whether or not a new exchange is created.
            ReqIfExchange selectedReqIfExchange = session.QueryEntity<ReqIfExchange>(mappingViewData.ReqIfFileExportDataView.SelectedReqIfExchangeId);
            // Writes the mapping through the caller's session; unlike the import there is no
            // separate transaction here.
            ReqIfMapping mapping = UpdateMappings(session, project, mappingViewData);
            ReqIfExchange reqIfExchange = null;
            ReqIfExportContext exportContext;

            if (mappingViewData.CreateNewReqIfExchange)
            {
                IPackage targetPackage = session.QueryEntity<IPackage>(mappingViewData.ReqIfFileExportDataView.ReqIfExchangePackageId);
                reqIfExchange = CreateReqIfExchange(session, targetPackage, mappingViewData.ReqIfFileExportDataView.Title);
                reqIfExchange.ReqIfMapping = mapping;
                reqIfExchange.Description = mappingViewData.ReqIfFileExportDataView.Comment;
                session.Save(reqIfExchange);

                // copy the tool extensions
                if (selectedReqIfExchange != null)
                {
                    // GetReqIFToolExtensionsProperty(false) only looks up the property, while true
                    // on the new exchange creates it; extensions are copied only if the source
                    // actually has a stored file stream.
                    var sourceDomainElementProperty = selectedReqIfExchange.GetReqIFToolExtensionsProperty(false);
                    if (sourceDomainElementProperty != null && sourceDomainElementProperty.ExistValueAsFileStreamFileStream())
                    {
                        var destinationDomainElementProperty = reqIfExchange.GetReqIFToolExtensionsProperty(true);
                        using (var sourceStream = sourceDomainElementProperty.GetFileStream("ValueAsFileStream", false, FileAccess.Read))
                        using (var destinationStream = destinationDomainElementProperty.GetFileStream("ValueAsFileStream", true, FileAccess.Write))
                        {
                            sourceStream.CopyTo(destinationStream);
                        }
                    }
                }
            }

            // Called in both branches; reqIfExchange is null unless a new exchange was created,
            // and SaveExportSettings then stores the selected exchange instead.
            SaveExportSettings(session, project, mappingViewData, reqIfExchange);

            exportContext = new ReqIfExportContext();
            // ElementsToExport is the newline-separated text written by SerializeEntityIds in
            // QueryExportMappingView, so the export covers the expanded selection computed there,
            // not only what the user clicked.
            exportContext.MarkForExport(DeserializeEntityIds(mappingViewData.ElementsToExport));

            // export into a file
            string tempFilePath = Path.GetTempFileName();
            ReqIfExportImport export = new ReqIfExportImport(session);
            using (var memoryStream = new MemoryStream())
            {
                export.Export(session, memoryStream, mappingViewData, mapping, reqIfExchange, selectedReqIfExchange, exportContext);

                // The archive decision is made only after Export ran, because Export fills
                // FileProductsToExport and FileDataToExport on the context while writing.
                bool exportToArchive = exportContext.FileProductsToExport.Any() || exportContext.FileDataToExport.Any();
                // export a *.reqifz file if there are any files exported
                if (exportToArchive) tempFilePath += ".reqifz";

                using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Create))
                {
                    if (exportToArchive)
                    {
                        CreateReqIfArchive(
                            session,
                            fileStream,
                            memoryStream,
                            mappingViewData.ReqIfFileExportDataView.Title,
                            exportContext);
                    }
                    else
                    {
                        memoryStream.WriteTo(fileStream);
                    }
                }
            }

            return new ResultViewData()
            {
                StringResult = tempFilePath
            };
        }

        /// <summary>
        /// Packs the ReqIF content and its referenced files into a zip written to outputFileStream.
        /// The ReqIF document is added as "&lt;archiveName&gt;.reqif" at the archive root, which is
        /// where ShowDifferencesFromReqIfToProject looks for it when importing a .reqifz.
        /// </summary>
        private void CreateReqIfArchive(RiaSession session, FileStream outputFileStream, MemoryStream reqifFileStream, string archiveName, ReqIfExportContext context)
        {
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
            {
                zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
                zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
                zip.AddEntry(archiveName + ".reqif", reqifFileStream.ReadAllBytes());
                foreach (var fileProductToExport in context.FileProductsToExport)
                {
                    var fileProduct = session.QueryEntity<FileProduct>(fileProductToExport);
                    using (var stream = fileProduct.GetContentFileStream(FileAccess.Read))
                    {
                        // File products keep their relative folder inside the archive, for example
                        // a product "a.png" whose relative path is "img" becomes entry
                        // "img/a.png"; adding two entries with the same name makes the zip library
                        // throw.
                        zip.AddEntry(
                                Path.Combine(fileProduct.GetRelativeDirectoryPath(), fileProduct.Name),
                                stream.ReadAllBytes());
                    }
                }

                foreach (var entry in context.FileDataToExport)
                {
                    string fileName = entry.Key;
                    byte[] fileContent = entry.Value;
                    // Extra file data uses its dictionary key directly as the entry name.
                    zip.AddEntry(fileName, fileContent);
                }

                zip.Save(outputFileStream);
            }
        }

        /// <summary>
        /// Stores the user's last export choices for the project, creating the settings entity if
        /// none matches. A newly created exchange takes precedence over the one selected in the
        /// dialog, so the next export starts from the exchange just made.
        /// </summary>
        private void SaveExportSettings(RiaSession session, Project project, ReqIfExportDialogMappingViewData exportMappingView, ReqIfExchange newReqIfExchange)
        {
            DatabaseUser databaseUser = session.GetDatabaseUser();
            ReqIfExportSettings settings = databaseUser.GetReqIfExportSettings(session).FirstOrDefault(cur => AreEqual(project.Uuid, cur.ProjectUuid));
            if (settings == null)
            {
                settings = new ReqIfExportSettings(session)
                {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ReqIfExportSettings)),
                    DatabaseUser = databaseUser,
                    ProjectUuid = project.Uuid.ToString()
                };
            }

            var fileExportDataView = exportMappingView.ReqIfFileExportDataView;
            settings.LastDirectory = fileExportDataView.LastDirectory;
            IElement reqIfExchangePackage = session.QueryEntity<IElement>(fileExportDataView.ReqIfExchangePackageId);
            settings.ReqIfExchangePackageUuid = reqIfExchangePackage != null ? reqIfExchangePackage.Uuid.ToString() : null;
            // The mapping is read through the id in the file export view; a mapping that was newly
            // created in this export has a name but no id in that view, so this may resolve to
            // nothing and store null.
            IElement mapping = session.QueryEntity<IElement>(fileExportDataView.SelectedMappingId);
            settings.SelectedMappingUuid = mapping != null ? mapping.Uuid.ToString() : null;
            if (newReqIfExchange != null)
            {
                settings.SelectedReqIfExchangeUuid = newReqIfExchange.Instance.Uuid.ToString();
            }
            else
            {
                IElement reqifExchange = session.QueryEntity<IElement>(fileExportDataView.SelectedReqIfExchangeId);
                settings.SelectedReqIfExchangeUuid = reqifExchange != null ? reqifExchange.Uuid.ToString() : null;
            }

            session.SaveOrUpdate(settings);
        }

        /// <summary>
        /// Parses one EntityId per line from the XML text written by SerializeEntityIds; text
        /// without lines gives an empty list, and a line that is not valid EntityId XML makes
        /// FromXmlString fail.
        /// </summary>
        private IEnumerable<EntityId> DeserializeEntityIds(string entityIds)
        {
            List<EntityId> ids = new List<EntityId>();
            using (StringReader stringReader = new StringReader(entityIds))
            {
                string line = string.Empty;
                while ((line = stringReader.ReadLine()) != null)
                {
                    ids.Add(EntityId.FromXmlString(line));
                }
            }

            return ids;
        }

        /// <summary>
        /// Export counterpart of the import overload: creates or loads the mapping named in the
        /// file export view, rewrites its Content from the export mapping view, saves and flushes
        /// it, and returns the entity itself for use in the same session.
        /// </summary>
        private ReqIfMapping UpdateMappings(RiaSession session, Project project, ReqIfExportDialogMappingViewData mappingView)
        {
            ReqIfMapping mapping = null;
            if (mappingView.CreateNewMapping)
            {
                mapping = new ReqIfMapping(session)
                {
                    Name = mappingView.ReqIfFileExportDataView.NewMappingName,
                    Project = project,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ReqIfMapping)),
                };
            }
            else
            {
                mapping = session.QueryEntity<ReqIfMapping>(mappingView.ReqIfFileExportDataView.SelectedMappingId);
                if (mapping == null) throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_SelectedMappingNotFound");
            }

            ReqIfMappingService mappingService = new ReqIfMappingService(session, project);
            mapping.Content = mappingService.UpdateMapping(mapping, mappingView).ToString();
            session.SaveOrUpdate(mapping);
            session.Flush();

            return mapping;
        }

        /// <summary>
        /// Collects, for each given requirement, the ids of its dependencies whose client and
        /// server are both requirement domain elements; a dependency shared by two listed
        /// requirements is added once per requirement, since no duplicate check is made.
        /// </summary>
        private IEnumerable<EntityId> GetRelationshipIds(RiaSession session, IEnumerable<IDomainEntityWrapper> requirements)
        {
            List<EntityId> relationshipIds = new List<EntityId>();
            foreach (var requirement in requirements)
            {
                IEnumerable<EntityId> ids = ((IElement)requirement.GetInstance()).Dependencies
                      .Where(cur => cur.ClientElement is IDomainElement && ((IDomainElement)cur.ClientElement).SubtypeName == typeof(Requirement).FullName &&
                          cur.ServerElement is IDomainElement && ((IDomainElement)cur.ServerElement).SubtypeName == typeof(Requirement).FullName)
                      .Select(cur => session.GetEntityId(cur));
                relationshipIds.AddRange(ids);
            }

            return relationshipIds;
        }

        /// <summary>
        /// Builds the first export step: all ReqIF exchanges below the current context, the
        /// project's mappings, and the user's remembered settings for this project.
        /// ReqIfFileExportDataView is created only when such settings exist, so later steps must
        /// handle it being null.
        /// </summary>
        public ViewData QueryReqIfExportExchangeView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Project curProject = session.GetProjectOrDefault();
            if (curProject == null) throw new Exception("No context project found.");

            var exportDialogView = session.InitViewData<ReqIfExportDialogExchangeViewData>();
            var reqifExchanges = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .SetResultTransformer(new DistinctRootEntityResultTransformer())
                .Add(Restrictions.Like("HierarchicalOwnerId", session.GetContext().HierarchicalOwnerId + "_%"))
                .Add(Restrictions.Eq("SubtypeName", typeof(ReqIfExchange).FullName))
                .SetFetchMode("DomainElementProperties", NHibernate.FetchMode.Eager)
                .List<IDomainElement>()
                .Select(cur => new ReqIfExchange(session, cur)).ToList();

            var mappings = curProject.GetReqIfMappings(session);
            exportDialogView.ReqIfMappings = session.QueryViewDataCollection<ReqIfMappingViewData>(mappings);
            exportDialogView.ReqIfExchangeViews = session.QueryViewDataCollection<ReqIfExchangeInfoViewData>(reqifExchanges);

            ReqIfExportSettings selectedSettings = session.GetDatabaseUser().GetReqIfExportSettings(session).FirstOrDefault(cur => AreEqual(curProject.Uuid, cur.ProjectUuid));
            if (selectedSettings != null)
            {
                exportDialogView.ReqIfFileExportDataView = session.InitViewData<ReqIfFileExportDataViewData>();

                exportDialogView.ReqIfFileExportDataView.LastDirectory = selectedSettings.LastDirectory;
                // Mappings and exchanges are matched by Uuid among the lists loaded here; a stored
                // Uuid that is missing or unparsable leaves the selection null.
                exportDialogView.ReqIfFileExportDataView.SelectedMappingId = GetEntityId(session, mappings.Select(cur => cur.Instance), selectedSettings.SelectedMappingUuid);
                exportDialogView.ReqIfFileExportDataView.SelectedReqIfExchangeId = GetEntityId(session, reqifExchanges.Select(cur => cur.Instance), selectedSettings.SelectedReqIfExchangeUuid);

                IElement curElement = QueryElementByUuid(session, selectedSettings.ReqIfExchangePackageUuid);
                if (curElement != null)
                {
                    exportDialogView.ReqIfFileExportDataView.ReqIfExchangePackageId = session.GetEntityId(curElement);
                    exportDialogView.ReqIfFileExportDataView.ReqIfExchangePackageName = curElement.Name;
                }
            }

            return exportDialogView;
        }

        /// <summary>
        /// Returns null for a string that is not a Guid instead of querying; otherwise the first
        /// element with that Uuid anywhere in the database.
        /// </summary>
        private IElement QueryElementByUuid(RiaSession session, string uuid)
        {
            Guid guid;
            if (!Guid.TryParse(uuid, out guid))
                return null;

            return session.GetNHibernateSession().CreateCriteria<IElement>()
                                                .Add(Restrictions.Eq("Uuid", guid))
                                                .List<IElement>().FirstOrDefault();
        }

        /// <summary>
        /// Returns the entity id of the element with the given Uuid, but only if it is among
        /// elements; an unparsable Uuid or no match gives null.
        /// </summary>
        private EntityId GetEntityId(RiaSession session, IEnumerable<IElement> elements, string uuid)
        {
            Guid actualGuid;
            if (!Guid.TryParse(uuid, out actualGuid)) return null;

            IElement curElement = elements.FirstOrDefault(cur => cur.Uuid == actualGuid);
            if (curElement != null)
            {
                return session.GetEntityId(curElement);
            }

            return null;
        }

        /// <summary>
        /// Builds the element selection step from the exchange dialog view. The filters are passed
        /// to the query and also stored as XML on the view. Elements already referenced by the
        /// selected exchange are returned as LockedElementIds.
        /// </summary>
        public ViewData QueryReqIfExportSelectElementsView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReqIfExportDialogExchangeViewData exportDialogView = inputViewDatas.FirstOrDefault() as ReqIfExportDialogExchangeViewData;
            if (exportDialogView == null) throw new ArgumentException("inputViewDatas");

            Project curProject = session.GetProjectOrDefault();
            if (curProject == null) throw new Exception("No context project found.");

            var selectElementsView = session.QueryViewData<ReqIfExportDialogSelectElementsViewData>(curProject, 1, filter);
            selectElementsView.Filter = filter.Select(f => f.ToXml()).ToList();

            ReqIfExchange selectedReqIfExchange = session.QueryEntity<ReqIfExchange>(exportDialogView.ReqIfFileExportDataView.SelectedReqIfExchangeId);
            if (selectedReqIfExchange != null)
            {
                // Each exchange reference contributes its referenced element, so the list has one
                // id per reference, duplicates included.
                selectElementsView.LockedElementIds = selectedReqIfExchange.ReqIfExchangeReferences.Select(cur => session.GetEntityId(cur.Instance.ReferencedElement)).ToList();
            }

            return selectElementsView;
        }

        /// <summary>
        /// Builds the export mapping step: stereotype and property lists (ignoring stereotypes
        /// without states for CurrentState), the fully expanded element selection serialized for
        /// ExportReqIF, locked stereotypes, and a file view showing the types stored in the
        /// selected mapping.
        /// </summary>
        public ViewData QueryExportMappingView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReqIfExportDialogSelectElementsViewData elementsView = inputViewDatas.FirstOrDefault() as ReqIfExportDialogSelectElementsViewData;
            if (elementsView == null) throw new ArgumentException();

            Project curProject = session.GetProjectOrDefault();
            if (curProject == null) throw new Exception("No context project found.");

            var mappingView = session.InitViewData<ReqIfExportDialogMappingViewData>();
            mappingView.SpecificationStereoTypeViews = GetStereotypes<Specification>(session, curProject, true, true);
            mappingView.RequirementStereoTypeViews = GetStereotypes<Requirement>(session, curProject, true, true);
            mappingView.RelationshipStereoTypeViews = GetRelationshipStereotypes(session, curProject, true);
            mappingView.RelationGroupStereoTypeViews = GetStereotypes<RelationGroup>(session, curProject, false, true);
            mappingView.SpecificationPropertyViews = GetInstanceProperties<Specification>(session);
            mappingView.RequirementPropertyViews = GetInstanceProperties<Requirement>(session);
            // No relation group property list is built for export, unlike the import mapping view.
            mappingView.RelationshipPropertyViews = GetInstanceProperties<IDomainDependency>(session);

            IEnumerable<long> stereotypeIdsOfIndirectlySelectedElements;
            // Expands the user's selection by packages, relation groups, specification children
            // and relationships; the stereotypes met on the way come back through the out
            // parameter.
            IEnumerable<EntityId> allSelectedElementIds = FindAllElementsToExport(session, elementsView.ElementsToExport, out stereotypeIdsOfIndirectlySelectedElements);
            List<long> stereotypeIds = new List<long>(stereotypeIdsOfIndirectlySelectedElements);
            mappingView.ElementsToExport = SerializeEntityIds(allSelectedElementIds);
            string reqifFileName = "ReqIF Exchange";
            string reqifFileComment = string.Empty;

            if (elementsView.ReqIfFileExportDataView != null)
            {
                var reqifExchange = session.QueryEntity<ReqIfExchange>(elementsView.ReqIfFileExportDataView.SelectedReqIfExchangeId);
                if (reqifExchange != null)
                {
                    // Stereotypes of elements already in the chosen exchange are added too;
                    // together with the indirect ones they become LockedStereotypeIds, which is
                    // only set when the file export view exists.
                    stereotypeIds.AddRange(
                        reqifExchange.ReqIfExchangeReferences.Select(cur => cur.Instance.ReferencedElement.StereoType.Id).Distinct());
                    reqifFileName = reqifExchange.Name;
                    reqifFileComment = reqifExchange.Description;
                }

                mappingView.LockedStereotypeIds = stereotypeIds.Select(cur => cur.ToString()).ToList();
            }

            // No file export view means no selected mapping, and BuildReqIfFileView then returns
            // empty type lists with the default title "ReqIF Exchange".
            var selectedMapping = elementsView.ReqIfFileExportDataView != null
                ? session.QueryEntity<ReqIfMapping>(elementsView.ReqIfFileExportDataView.SelectedMappingId)
                : null;
            mappingView.ReqIfFileView = BuildReqIfFileView(selectedMapping, reqifFileName, reqifFileComment);
            if (selectedMapping != null)
            {
                IEnumerable<SpecTypeMappingViewData> defaultMapping = ReqIfMappingService.ReadMappings(selectedMapping);
                mappingView.ExistingSpecTypeMappings = new ViewDataCollection<SpecTypeMappingViewData>(defaultMapping.ToList());
            }

            return mappingView;
        }

        /// <summary>
        /// Writes each id's XML on its own line; DeserializeEntityIds reads the text back line by
        /// line, so the XML of one id must not contain line breaks.
        /// </summary>
        private string SerializeEntityIds(IEnumerable<EntityId> items)
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                foreach (var item in items)
                {
                    writer.WriteLine(item.ToXmlElement());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Expands the selection in a fixed order, each stage seeing what the earlier ones added:
        /// package contents first, then what relation groups reference, then children of all
        /// specifications found so far (including those from relation groups), and last the
        /// relationships of every requirement collected. New ids are added only when no element
        /// with the same Id is present. An empty selection returns at once with no stereotypes.
        /// </summary>
        private IEnumerable<EntityId> FindAllElementsToExport(RiaSession session, IList<EntityId> elementsToExport, out IEnumerable<long> stereotypeIds)
        {
            stereotypeIds = Enumerable.Empty<long>();
            if (elementsToExport.Count == 0) return Enumerable.Empty<EntityId>();

            List<long> curStereotypeIdsOfIndirectSelectedElements = new List<long>();

            IEnumerable<long> curStereotypeIds;
            List<EntityId> allElementsToExport = new List<EntityId>(FindSubPackageElementsToExport(session, elementsToExport, out curStereotypeIds));
            curStereotypeIdsOfIndirectSelectedElements.AddRange(curStereotypeIds);

            IEnumerable<long> relationGroupIds;
            foreach (var curResult in FindRelationGroupDependenciesToExport(session, allElementsToExport, out relationGroupIds))
            {
                // Duplicates are detected by Id alone, ignoring the entity type; each check scans
                // the whole list, so cost grows with list size times results.
                if (allElementsToExport.All(cur => cur.Id != curResult.Id)) allElementsToExport.Add(curResult);
            }
            curStereotypeIdsOfIndirectSelectedElements.AddRange(relationGroupIds);

            IEnumerable<long> specificationSubElementStereoTypeIds;
            foreach (var curResult in FindSpecificationSubElementsToExport(session, allElementsToExport, out specificationSubElementStereoTypeIds))
            {
                if (allElementsToExport.All(cur => cur.Id != curResult.Id)) allElementsToExport.Add(curResult);
            }
            curStereotypeIdsOfIndirectSelectedElements.AddRange(specificationSubElementStereoTypeIds);

            IEnumerable<long> relationShipStereotypeIds;
            foreach (var curResult in FindRelationshipsToExport(session, allElementsToExport, out relationShipStereotypeIds))
            {
                if (allElementsToExport.All(cur => cur.Id != curResult.Id)) allElementsToExport.Add(curResult);
            }
            curStereotypeIdsOfIndirectSelectedElements.AddRange(relationShipStereotypeIds);

            // Stereotype ids are collected per row, with repeats, and made distinct only here.
            stereotypeIds = curStereotypeIdsOfIndirectSelectedElements.Distinct().ToList();
            return allElementsToExport;
        }


        /// <summary>
        /// For the relation groups in the selection, finds the specifications they reference
        /// through source and target specification references and the requirements at both ends of
        /// the spec relations they reference. Returns those ids with their stereotype ids, or empty
        /// when no relation group is selected.
        /// </summary>
        private IEnumerable<EntityId> FindRelationGroupDependenciesToExport(RiaSession session, List<EntityId> elementsToExport, out IEnumerable<long> stereotypeIds)
        {
            stereotypeIds = Enumerable.Empty<long>();

            string relationGroupFullName = typeof(RelationGroup).FullName;
            var relationGroupElements = elementsToExport.Where(cur => cur.EntityTypeId == relationGroupFullName);
            if (!relationGroupElements.Any()) return Enumerable.Empty<EntityId>();

            // The temp table script is prepended to each of the two queries below, because each
            // batch ends by dropping the table and the next batch must create it again.
            string sqlRelationGroupIdsTable = CreateTempTable("relationGroupIdsTable", relationGroupElements.Select(cur => cur.Id).ToList());

            List<EntityId> resultEntityIds = new List<EntityId>();

            string sourceSpecificationFullName = typeof(SourceSpecificationReference).FullName;
            string targetSpecificationFullName = typeof(TargetSpecificationReference).FullName;

            string querySpecificationIds = string.Format(
                "select referencedSpecification.IElementID, referencedSpecification.StereoTypeID " +
                "from IDomainElement de " +
                " join #relationGroupIdsTable relationGroup on relationGroup.id = de.IDomainElementID " +
                " join IElement specificationRefE on specificationRefE.OwnerID = de.IDomainElementID " +
                " join IDomainElement specificationRefDE on specificationRefDE.IDomainElementID = specificationRefE.IElementID" +
                " join IElement referencedSpecification on referencedSpecification.IElementID = specificationRefE.ReferencedElementID" +
                " where specificationRefDE.SubtypeName = '{0}' or specificationRefDE.SubtypeName = '{1}' " +
                "If(OBJECT_ID('tempdb..#relationGroupIdsTable') Is Not Null) Drop Table #relationGroupIdsTable ", sourceSpecificationFullName, targetSpecificationFullName);

            string query = sqlRelationGroupIdsTable + querySpecificationIds;
            var results = session.GetNHibernateSession().CreateSQLQuery(query).List();
            List<long> curStereotypeIds = new List<long>();
            Type specificationType = typeof(Specification);
            foreach (object[] queryResults in results.OfType<object[]>())
            {
                string specificationId = queryResults[0].ToString();
                // The unboxing cast requires StereoTypeID to arrive as a boxed long; any other
                // numeric type returned by the driver throws InvalidCastException.
                long curStereotypeId = (long)queryResults[1];
                curStereotypeIds.Add(curStereotypeId);

                if (resultEntityIds.All(cur => cur.Id != specificationId))
                {
                    resultEntityIds.Add(new EntityId(specificationType, specificationId));
                }
            }

            string queryRequirementIds = "select referencedRequirement.IElementID, referencedRequirement.StereoTypeID " +
                "from IDomainElement de " +
                " join #relationGroupIdsTable relationGroup on relationGroup.id = de.IDomainElementID " +
                " join IElement specRelationRefE on specRelationRefE.OwnerID = relationGroup.Id" +
                " join IDependsRelationship specRelationReference on specRelationReference.IDependsRelationshipID = specRelationRefE.IElementID " +
                " join IDependsRelationship referencedSpecRelation on referencedSpecRelation.IDependsRelationshipID = specRelationReference.ServerElementID" +
                "  join IElement referencedRequirement on referencedRequirement.IElementID = referencedSpecRelation.ClientElementID or referencedRequirement.IElementID = referencedSpecRelation.ServerElementID" +
                " If(OBJECT_ID('tempdb..#relationGroupIdsTable') Is Not Null) Drop Table #relationGroupIdsTable ";

            query = sqlRelationGroupIdsTable + queryRequirementIds;
            results = session.GetNHibernateSession().CreateSQLQuery(query).List();

            Type requirementType = typeof(Requirement);
            foreach (object[] queryResults in results.OfType<object[]>())
            {
                string requirementId = queryResults[0].ToString();
                long curStereotypeId = (long)queryResults[1];
                curStereotypeIds.Add(curStereotypeId);

                if (resultEntityIds.All(cur => cur.Id != requirementId))
                {
                    resultEntityIds.Add(new EntityId(requirementType, requirementId));
                }
            }

            stereotypeIds = curStereotypeIds;
            return resultEntityIds;
        }

        /// <summary>
        /// Also searches all elements that are in sub packages of the specified packages.
        /// </summary>
        private IEnumerable<EntityId> FindSubPackageElementsToExport(RiaSession session, IEnumerable<EntityId> elementsToExport, out IEnumerable<long> stereotypeIds)
        {
            // stereotypeIds points at the same list filled below, so the caller sees the collected
            // ids after enumeration; when no package is selected it stays empty.
            List<long> result = new List<long>();
            stereotypeIds = result;
            if (!elementsToExport.Any()) return Enumerable.Empty<EntityId>();

            string packageFullName = typeof(IPackage).FullName;
            // Packages are recognized by EntityTypeId equal to the IPackage full name; other
            // selected elements are passed through unchanged.
            List<EntityId> packageElements = elementsToExport.Where(cur => cur.EntityTypeId == packageFullName).ToList();

            if (packageElements.Any())
            {
                string packagesIdsTable = CreateTempTable("packagesIdsTable", packageElements.Select(cur => cur.Id).ToList());
                // query only the requirements, specifications and relationgroups that are to export.
                // the relationship are queryd afterwards but only those with ClientElement is a requirement.
                string queryPackages =
                    "select distinct reqifE.IElementId, de.SubtypeName, reqifE.StereoTypeId, reqifE.HierarchicalOwnerId " +
                    "from #packagesIdsTable package " +
                    " join IElement packageE on packageE.IElementId = package.Id " +
                    " join IElement reqifE on reqifE.HierarchicalOwnerId like packageE.HierarchicalOwnerId + '%_' " +
                    " join IDomainElement de on de.IDomainElementID = reqifE.IElementID " +
                    " where de.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement' or " +
                    " de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification' or " +
                    " de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup' " +
                    "If(OBJECT_ID('tempdb..#packagesIdsTable') Is Not Null) Drop Table #packagesIdsTable ";

                string query = packagesIdsTable + queryPackages;
                var results = session.GetNHibernateSession().CreateSQLQuery(query).List();
                List<EntityId> elementsMarkedToExport = new List<EntityId>(elementsToExport);
                string elementFullName = typeof(IElement).FullName;
                // Pattern owners are looked up only below the current context; the context id is
                // escaped because it is embedded into the query text.
                string findPatternOwnerQuery = string.Format("select HierarchicalOwnerId from IElement where EntityTypeName = 'Pattern' AND HierarchicalOwnerId like '{0}_%';", EscapeSqlLiteral(session.GetContext().HierarchicalOwnerId));
                List<string> hierarchicalOwnerIdsOfPatterns = session.GetNHibernateSession().CreateSQLQuery(findPatternOwnerQuery).List().OfType<string>().ToList();

                foreach (object[] queryResults in results.OfType<object[]>())
                {
                    string elementId = queryResults[0].ToString();
                    string subTypeName = queryResults[1].ToString();
                    long curStereotypeId = (long)queryResults[2];
                    string hierarchicalOwnerId = queryResults[3].ToString();

                    // check if the element is owned by a pattern, pattern elements are not exported
                    if (hierarchicalOwnerIdsOfPatterns.Any(cur => hierarchicalOwnerId.StartsWith(cur))) continue;

                    result.Add(curStereotypeId);
                    if (elementsMarkedToExport.All(cur => cur.Id != elementId))
                    {
                        // Returned ids are built from the row's subtype name with the IElement
                        // full name and version 0; the original selection is always the first part
                        // of the returned list.
                        elementsMarkedToExport.Add(new EntityId(subTypeName, elementFullName, elementId, 0));
                    }
                }

                return elementsMarkedToExport;
            }
            else
            {
                return elementsToExport;
            }
        }

        /// <summary>
        /// For the selected specifications, finds every element below each specification in the
        /// hierarchy that references another element, and returns the referenced elements as
        /// requirements, with their stereotype ids. Returns empty when no specification is
        /// selected.
        /// </summary>
        private IEnumerable<EntityId> FindSpecificationSubElementsToExport(RiaSession session, IList<EntityId> elementsToExport, out IEnumerable<long> stereotypeIds)
        {
            stereotypeIds = Enumerable.Empty<long>();

            string specificationFullName = typeof(Specification).FullName;
            var specificationElementsToQuery = elementsToExport.Where(cur => cur.EntityTypeId == specificationFullName);
            if (!specificationElementsToQuery.Any()) return Enumerable.Empty<EntityId>();

            string sqlSpecificationIdsTable = CreateTempTable("specificationIdsTable", specificationElementsToQuery.Select(cur => cur.Id).ToList());

            // select also the child requirements of the selected specifications
            string querySpecificationSubElements =
                "select distinct referencedE.IElementId, referencedE.StereoTypeId from #specificationIdsTable specification " +
                " join IElement specificationE on specificationE.IElementID = specification.Id " +
                " join IElement specHierarchyE on specHierarchyE.HierarchicalOwnerId like specificationE.HierarchicalOwnerId + '%_' " +
                " join IElement referencedE on referencedE.IElementID = specHierarchyE.ReferencedElementID " +
                "If(OBJECT_ID('tempdb..#specificationIdsTable') Is Not Null) Drop Table #specificationIdsTable ";

            string query = sqlSpecificationIdsTable + querySpecificationSubElements;
            var results = session.GetNHibernateSession().CreateSQLQuery(query).List();

            Type requirementType = typeof(Requirement);
            List<EntityId> rqmSpecSubElements = new List<EntityId>();
            List<long> curStereotypeIds = new List<long>();

            foreach (object[] queryResults in results.OfType<object[]>())
            {
                string requirementId = queryResults[0].ToString();
                long curStereotypeId = (long)queryResults[1];
                curStereotypeIds.Add(curStereotypeId);

                if (rqmSpecSubElements.All(cur => cur.Id != requirementId))
                {
                    rqmSpecSubElements.Add(new EntityId(requirementType, requirementId));
                }
            }

            stereotypeIds = curStereotypeIds;
            return rqmSpecSubElements;
        }


        /// <summary>
        /// Finds relationships whose server is a selected requirement and whose client is a
        /// requirement, then keeps only those whose client is selected as well, so relationships to
        /// requirements outside the export are dropped.
        /// </summary>
        private IEnumerable<EntityId> FindRelationshipsToExport(RiaSession session, IList<EntityId> elementsToExport, out IEnumerable<long> stereotypeIds)
        {
            List<EntityId> relationships = new List<EntityId>();
            List<long> curStereotypeIds = new List<long>();
            stereotypeIds = curStereotypeIds;

            string requirementFullName = typeof(Requirement).FullName;
            var requirementElementsToQuery = elementsToExport.Where(cur => cur.EntityTypeId == requirementFullName);
            if (!requirementElementsToQuery.Any()) return Enumerable.Empty<EntityId>();

            string sqlRequirementId = CreateTempTable("temptable", requirementElementsToQuery.Select(cur => cur.Id).ToList());

            // select dependencies for requirements and specifications
            // the ids are sql-escaped
            string query = "select distinct dr.ClientElementID, dr.IDependsRelationshipID, drElement.StereoTypeId, dd.SubtypeName " +
                "from #temptable reqId " +
                " join IDependsRelationship dr on dr.ServerElementID = reqId.Id " +
                " join IDomainDependency dd on dd.IDomainDependencyID = dr.IDependsRelationshipID " +
                " join IElement drElement on drElement.IElementID = dr.IDependsRelationshipID " +
                " join IDomainElement cd on cd.IDomainElementID = dr.ClientElementID " +
                " where cd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement';";

            // delete the temp table afterwards, because the dumph nhibernate does not cache the results.
            string dropTempTable = "If(OBJECT_ID('tempdb..#temptable') Is Not Null) Drop Table #temptable ";

            query = sqlRequirementId + query + dropTempTable;
            var results = session.GetNHibernateSession().CreateSQLQuery(query).List();

            foreach (object[] queryResults in results.OfType<object[]>())
            {
                // check if the client element is contained in the export element list
                string clientElementId = queryResults[0].ToString();
                // The client check runs against the whole export list, not only requirements, and
                // matches by Id only.
                if (!elementsToExport.Any(cur => cur.Id == clientElementId)) continue;

                // select the relationships
                string relationshipId = queryResults[1].ToString();
                long curStereotypeId = (long)queryResults[2];
                string dependsRelationshipType = queryResults[3].ToString();
                // The entity type comes from the dependency's SubtypeName, falling back to the
                // IDependsRelationship full name when it is empty; the stereotype id is recorded
                // even for relationships already in the list.
                string entityTypeId = !string.IsNullOrEmpty(dependsRelationshipType) ? dependsRelationshipType : typeof(IDependsRelationship).FullName;

                curStereotypeIds.Add(curStereotypeId);
                if (relationships.All(cur => cur.Id != relationshipId))
                {
                    relationships.Add(new EntityId(entityTypeId, relationshipId));
                }
            }

            return relationships;
        }

        /// <summary>
        /// Uses bigint as the column type, matching the numeric element ids joined against in the
        /// queries above.
        /// </summary>
        public static string CreateTempTable(string tableName, IList<string> ids)
        {
            return CreateTempTable(tableName, "bigint", ids);
        }

        /// <summary>
        /// Builds SQL that creates the local temp table #tableName and fills it with the ids as
        /// quoted literals; returns an empty string for null or empty input, and callers must then
        /// skip the query. Rows are split over several INSERT statements. Example with 3 ids:
        /// "CREATE TABLE #t (Id bigint) insert into #t (Id) values ('a'),('b'),('c');".
        /// </summary>
        public static string CreateTempTable(string tableName, string idType, IList<string> ids)
        {
            if (ids == null || !ids.Any()) return string.Empty;

            StringBuilder sb = new StringBuilder();

            sb.Append(
                        string.Format("CREATE TABLE #{0} (Id {1}) ", tableName, idType));
            sb.Append(
                        string.Format("insert into #{0} (Id) ", tableName));
            sb.Append("values ");
            // The loop covers all ids but the last, which closes the final statement after the
            // loop. Index 0 always gets a comma; every later index that is a multiple of 999 ends
            // its statement with ";" and starts a new INSERT, since such an index is always below
            // Count - 1 here. With 1001 ids the first statement takes ids 0 to 999 and the second
            // only id 1000; each further full statement holds 999 rows.
            for (int i = 0; i < ids.Count - 1; i++)
            {
                if (i == 0 || (i % 999 > 0))
                {
                    sb.Append("('" + EscapeSqlLiteral(ids[i]) + "'),");
                }
                else
                {
                    sb.Append("('" + EscapeSqlLiteral(ids[i]) + "');");
                    if (i < ids.Count - 1)
                    {
                        sb.Append(
                                    string.Format(" insert into #{0} (Id) ", tableName));
                        sb.Append("values ");
                    }
                }
            }
            sb.Append("('" + EscapeSqlLiteral(ids.Last()) + "');");

            return sb.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal; null stays null,
        /// which the string concatenations above turn into an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the file view for the export dialog: title, comment, and the spec types and
        /// enumerations stored in the mapping. The mapping content is parsed with ReqIfImporter and
        /// each spec type is sorted into the collection for its kind; a null mapping gives empty
        /// collections.
        /// </summary>
        private ReqIfFileViewData BuildReqIfFileView(ReqIfMapping mapping, string title, string comment)
        {
            ReqIfFileViewData result = new ReqIfFileViewData
            {
                Title = title,
                Comment = comment,
                SpecificationTypes = new ViewDataCollection<SpecificationTypeViewData>(),
                SpecObjectTypes = new ViewDataCollection<SpecObjectTypeViewData>(),
                SpecRelationTypes = new ViewDataCollection<SpecRelationTypeViewData>(),
                RelationGroupTypes = new ViewDataCollection<RelationGroupTypeViewData>(),
                Enumerations = new ViewDataCollection<DatatypeDefinitionEnumerationData>()
            };

            if (mapping == null)
            {
                return result;
            }

            ReqIfImporter importer = new ReqIfImporter();
            // InitSpecType must run before Import so the importer is ready to collect the spec
            // types that GetImportedObjects returns afterwards.
            importer.InitSpecType();
            importer.Import(mapping);
            IEnumerable<DatatypeDefinition> definitions = importer.GetImportedObjects<DatatypeDefinition>();
            IEnumerable<SpecType> types = importer.GetImportedObjects<SpecType>();

            foreach (DatatypeDefinitionEnumeration enumDatatype in definitions.OfType<DatatypeDefinitionEnumeration>())
            {
                result.Enumerations.Add(CreateEnumDatatypeDefinitionView(enumDatatype));
            }

            // The type checks use "is", so a subclass lands in the first matching branch; a spec
            // type of none of the four kinds is left out of the view.
            foreach (SpecType type in types)
            {
                if (type is SpecificationType)
                {
                    SpecificationTypeViewData typeView = new SpecificationTypeViewData
                    {
                        LongName = type.LongName,
                        Description = type.Desc,
                        Identifier = type.Identifier,
                        AttributeDefinitions = new ViewDataCollection<AttributeDefinitionViewData>()
                    };

                    foreach (AttributeDefinitionViewData attributeDefinition in CreateAttributeDefinitions(type.SpecAttributes))
                    {
                        typeView.AttributeDefinitions.Add(attributeDefinition);
                    }
                    result.SpecificationTypes.Add(typeView);
                }
                else if (type is SpecObjectType)
                {
                    SpecObjectTypeViewData typeView = new SpecObjectTypeViewData
                    {
                        LongName = type.LongName,
                        Description = type.Desc,
                        Identifier = type.Identifier,
                        AttributeDefinitions = new ViewDataCollection<AttributeDefinitionViewData>()
                    };

                    foreach (AttributeDefinitionViewData attributeDefinition in CreateAttributeDefinitions(type.SpecAttributes))
                    {
                        typeView.AttributeDefinitions.Add(attributeDefinition);
                    }
                    result.SpecObjectTypes.Add(typeView);
                }
                else if (type is SpecRelationType)
                {
                    SpecRelationTypeViewData typeView = new SpecRelationTypeViewData
                    {
                        LongName = type.LongName,
                        Description = type.Desc,
                        Identifier = type.Identifier,
                        AttributeDefinitions = new ViewDataCollection<AttributeDefinitionViewData>()
                    };

                    foreach (AttributeDefinitionViewData attributeDefinition in CreateAttributeDefinitions(type.SpecAttributes))
                    {
                        typeView.AttributeDefinitions.Add(attributeDefinition);
                    }
                    result.SpecRelationTypes.Add(typeView);
                }
                else if (type is RelationGroupType)
                {
                    RelationGroupTypeViewData typeView = new RelationGroupTypeViewData
                    {
                        LongName = type.LongName,
                        Description = type.Desc,
                        Identifier = type.Identifier,
                        AttributeDefinitions = new ViewDataCollection<AttributeDefinitionViewData>()
                    };

                    foreach (AttributeDefinitionViewData attributeDefinition in CreateAttributeDefinitions(type.SpecAttributes))
                    {
                        typeView.AttributeDefinitions.Add(attributeDefinition);
                    }
                    result.RelationGroupTypes.Add(typeView);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies an enumeration datatype into view data; each value's Index is its zero-based
        /// position in SpecifiedValues, so the first value gets 0, the second 1 and so on.
        /// </summary>
        private DatatypeDefinitionEnumerationData CreateEnumDatatypeDefinitionView(DatatypeDefinitionEnumeration enumDatatype)
        {
            DatatypeDefinitionEnumerationData definitionView = new DatatypeDefinitionEnumerationData
            {
                Identifier = enumDatatype.Identifier,
                LongName = enumDatatype.LongName,
                Description = enumDatatype.Desc,
                Values = new ViewDataCollection<DatatypeDefinitionEnumerationValueData>()
            };

            var curIndex = 0;
            foreach (EnumValue enumValue in enumDatatype.SpecifiedValues)
            {
                definitionView.Values.Add(new DatatypeDefinitionEnumerationValueData
                {
                    LongName = enumValue.LongName,
                    Identifier = enumValue.Identifier,
                    Description = enumValue.Desc,
                    Index = curIndex
                });
                curIndex++;
            }

            return definitionView;
        }

        /// <summary>
        /// Lazily converts attribute definitions to view data. Only enumeration attributes have a
        /// type, whose identifier is copied into EnumTypeIdentifier; all others get an empty
        /// string. IsCurrentState is decided from the identifier alone.
        /// </summary>
        private IEnumerable<AttributeDefinitionViewData> CreateAttributeDefinitions(IEnumerable<AttributeDefinition> attributes)
        {
            foreach (AttributeDefinition attribute in attributes)
            {
                DatatypeDefinitionEnumeration enumType = attribute is AttributeDefinitionEnumeration ? ((AttributeDefinitionEnumeration)attribute).Type : null;
                yield return new AttributeDefinitionViewData
                    {
                        Identifier = attribute.Identifier,
                        Description = attribute.Desc,
                        LongName = attribute.LongName,
                        EnumTypeIdentifier = enumType != null ? enumType.Identifier : string.Empty,
                        AttributeType = GetAttributeType(attribute.GetType()),
                        IsCurrentState = ReqIfAttributeHelper.IsCurrentStateAttribute(attribute.Identifier)
                    };
            }
        }

        /// <summary>
        /// Returns the type id.
        /// 0 - String, 1 - Boolean, 2 - Date, 3 - Enumeration, 4 - Integer, 5, real, 6- XHTML
        /// </summary>
        private static long GetAttributeType(Type attributeType)
        {
            // Exact type equality is used, so a subclass of any listed definition class is not
            // matched by its branch.
            if (attributeType == typeof(AttributeDefinitionString)) return 0;
            else if (attributeType == typeof(AttributeDefinitionBoolean)) return 1;
            else if (attributeType == typeof(AttributeDefinitionDate)) return 2;
            else if (attributeType == typeof(AttributeDefinitionEnumeration)) return 3;
            else if (attributeType == typeof(AttributeDefinitionInteger)) return 4;
            else if (attributeType == typeof(AttributeDefinitionReal)) return 5;
            else if (attributeType == typeof(AttributeDefinitionXHTML)) return 6;

            // Every unmatched class gets the same code as a string attribute, so an unknown
            // attribute type shows up as a string instead of failing.
            return 0;
        }
    }
}
