/*
 * Serves a client-side editor for hierarchical queries: it builds dialog view data for creating or
 * editing a query, forwards property and relation selection requests to
 * HierarchicalQueryConfigurationService, and writes an edited query tree back through the
 * RiaSession. ExecuteCommand takes every call and sends it, by its operation id string, to one
 * public handler. The save path starts at CreateQuery or SaveExisting and goes through
 * UpdateHierarchicalQuery. That method recursively updates the query's joins, properties,
 * subqueries, navigation infos and context elements. It matches incoming view data to stored child
 * entities, creates the ones missing and deletes the ones no longer present. Two dictionaries
 * keyed by client identifiers are shared across the recursion, so properties can find their joins
 * and navigation infos can find their target queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    /// <summary>
    /// RIAService service class for hierarchical query operations.
    /// </summary>
    public class HierarchicalQueryService : IModelService
    {
        #region fields

        /// <summary>
        /// Property names held as a fixed list; the static constructor fills it once per
        /// application domain and nothing shown here modifies it afterwards.
        /// </summary>
        private static readonly List<string> HiddenQueryHierarchyReferenceProperties;
        /// <summary>
        /// Full type names filled once by the static constructor; the entries are the CLR full
        /// names of the listed entity types and interface, so string comparisons against it must
        /// use full names.
        /// </summary>
        private static readonly List<string> TypesToPreventSuggestionOfNameProperty;

        #endregion fields

        /// <summary>
        /// Runs once before first use of the class and fills both read-only lists.
        /// </summary>
        static HierarchicalQueryService()
        {
            // Plain string names compared elsewhere by value; the list allows duplicates and keeps
            // this order.
            HiddenQueryHierarchyReferenceProperties = new List<string>
            {
                "CurrentState",
                "DescribingDocument",
                "Code",
                "DefaultAppliedStage",
                "ElementPosition",
                "ElementRank",
                "Stages",
                "StereoType",
                "ModelActivityPartitionElement",
                "DashBoardViews",
                "ElementKanbanBoards",
                "AssociatedCustomizedViewTypes",
                "ClientQueryCommandItems",
                "ClientQueryPatternItems",
                "ClientViewGroupCommandItems",
                "ClientViewGroupPatternItems",
                "GuidelineReferenceItems",
                "ChildSatisfiesReqRships",
                "ChildRefinesReqRships"
            };

            // Uses typeof(...).FullName, so the entries follow the types if they are renamed or
            // moved between namespaces.
            TypesToPreventSuggestionOfNameProperty = new List<string>
            {
                typeof(DatabaseUser).FullName,
                typeof(User).FullName,
                typeof(ProjectUser).FullName,
                typeof(IDependsRelationship).FullName
            };
        }

        #region RIA service methods

        /// <summary>
        /// Hierarchical query service operation.
        /// </summary>
        /// <param name="operationId">Operation ID</param>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input view datas</param>
        /// <param name="filter">Query filter</param>
        public ViewData ExecuteCommand(string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Stays null for the save operations, whose handlers return null to tell the client
            // there is no dialog to show.
            ViewData returnViewData = null;

            // Operation ids are compared with ordinal, case-sensitive string equality, so
            // "querynew" would fall through to the exception below.
            if (operationId == "QueryNew")
            {
                // Every branch passes the same four arguments; each handler decides which ones it
                // reads and which input view data type it expects.
                returnViewData = QueryNew(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryExisting")
            {
                // Expects contextEntity to be the stored HierarchicalQuery that is being edited.
                returnViewData = QueryExisting(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveNew")
            {
                // Persists a new query tree and returns null.
                returnViewData = SaveNew(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryRelationsAndProperties")
            {
                // Used by the selection dialogs to load more of the entity tree on demand; the
                // handler picks the dialog kind from the input view data types.
                returnViewData = QueryRelationsAndProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectHierarchyDialog")
            {
                // Builds the entity hierarchy selection dialog from the query dialog data the
                // client sends.
                returnViewData = QuerySelectHierarchyDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectPropertiesDialog")
            {
                // Builds the property selection dialog from a query configuration view data.
                returnViewData = QuerySelectPropertiesDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveExisting")
            {
                // Updates a stored query tree in place and deletes subqueries that the client
                // dropped.
                returnViewData = SaveExisting(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveNewAndQueryDialog")
            {
                // Saves like SaveNew but also returns a fresh creation dialog, so the client can
                // start the next query straight away.
                returnViewData = SaveNewAndQueryDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectFilterPropertiesDialog")
            {
                // Like the property selection dialog, but it also takes the first filter's
                // condition as the preselected condition.
                returnViewData = QuerySelectFilterPropertiesDialog(session, contextEntity, inputViewDatas, filter);
            }
            // WBS specific methods
            else if (operationId == "QueryDerivedEntityType")
            {
                // Marks an entity node as derived and loads its properties and relations.
                returnViewData = QueryDerivedEntityType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectDerivedEntityTypeDialog")
            {
                // Lists the derived entity types offered for an entity node.
                returnViewData = QuerySelectDerivedEntityTypeDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not matched above ends here, so adding an operation needs a new branch in
                // this chain.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // Null for the save branches, otherwise the dialog or entity view data built by the
            // handler.
            return returnViewData;
        }

        /// <summary>
        /// Opens a dialog to create a new query.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>QueryDialogData</returns>
        public ViewData QueryNew(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Checked first so a missing owner gives ArgumentNullException rather than the generic
            // invalid-owner error below.
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // Only packages and patterns may own a new query; the IPackage test comes first, so an
            // object matching both is treated as a package.
            if (contextEntity is IPackage)
            {
                // The "as" casts cannot yield null here because the "is" test just passed.
                return QueryCreateQueryDialog(session, contextEntity as IPackage);
            }

            if (contextEntity is Pattern)
            {
                return QueryCreateQueryDialog(session, contextEntity as Pattern);
            }

            // Any other owner type, for example an existing query, is rejected.
            throw new Exception("invalid query owner");
        }

        /// <summary>
        /// Prepares query creation dialog
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="owner">Property owner</param>
        /// <returns>View data for query dialog</returns>
        private ViewData QueryCreateQueryDialog(RiaSession session, IElement owner)
        {
            // The owner id is written into the dialog so that SaveNew can later reload the owner
            // through EntityService.QueryEntity.
            HierarchicalQueryDialogData hierarchicalQueryDialogData = new HierarchicalQueryDialogData
            {
                OwnerEntityId = EntityService.GetEntityId(session, owner)
            };

            // Sets the organization and portfolio flags from the owner's element context before
            // the configuration is built.
            this.SetQueryContextProperties(hierarchicalQueryDialogData, owner);

            // The configuration carries the same owner id; it has no entity id yet, which marks
            // the query as not yet stored.
            HierarchicalQueryConfigurationViewData queryConfigurationViewData =
                new HierarchicalQueryConfigurationViewData
                {
                    OwnerEntityId = hierarchicalQueryDialogData.OwnerEntityId
                };

            // A pattern owner is its own owning pattern; for a package owner the enclosing pattern
            // is looked up, and the result may be null for a package outside any pattern.
            Pattern owningPattern = owner as Pattern ?? owner.GetOwningPattern();
            // When no pattern is found both pattern fields keep their defaults.
            if (owningPattern != null)
            {
                queryConfigurationViewData.OwningPatternId = EntityService.GetEntityId(session, owningPattern);
                // Copies the pattern's hierarchical owner id as it is; no entity lookup is made
                // for it.
                queryConfigurationViewData.OwningPatternHierarchicalId = owningPattern.HierarchicalOwnerId;
            }

            // Assigned before the stereotype hierarchy is set, because the next line writes
            // through this property.
            hierarchicalQueryDialogData.QueryConfiguration = queryConfigurationViewData;
            // A new query has no stored stereotype yet, so a fixed hierarchy name is used instead
            // of reading one from the query as QueryExisting does.
            hierarchicalQueryDialogData.QueryConfiguration.StereoTypeHierarchy = "HierarchicalQuery";
            return hierarchicalQueryDialogData;
        }

        /// <summary>
        /// Opens a dialog to modify a existing query.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>QueryDialogData</returns>
        public ViewData QueryExisting(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // A null or non-query context entity is reported as a deleted entity, so the client
            // treats it as a concurrent delete rather than as a bad call.
            HierarchicalQuery hierarchicalQuery = contextEntity as HierarchicalQuery;
            if (hierarchicalQuery == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // The element context is fetched once and reused when the stored query is read into
            // configuration view data.
            IElement elementContext = hierarchicalQuery.GetElementContext(session);
            // Both ids are set, so later saves from this dialog take the SaveExisting path keyed
            // by EntityId.
            HierarchicalQueryDialogData hierarchicalQueryDialogData = new HierarchicalQueryDialogData
            {
                EntityId = EntityService.GetEntityId(session, hierarchicalQuery),
                OwnerEntityId = EntityService.GetEntityId(session, hierarchicalQuery.Owner)
            };

            // Uses the query's owner, not the query, to decide the organization and portfolio
            // flags.
            this.SetQueryContextProperties(hierarchicalQueryDialogData, hierarchicalQuery.Owner);
            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // The configuration service turns the stored query tree into view data, resolved
            // against the element context.
            hierarchicalQueryDialogData.QueryConfiguration = queryConfigurationService.GetQueryConfiguration(hierarchicalQuery, elementContext);
            // Read from the stored stereotype, unlike the fixed value used for new queries; this
            // assumes the query has a stereotype, which UpdateHierarchicalQuery makes sure of on
            // every save.
            hierarchicalQueryDialogData.QueryConfiguration.StereoTypeHierarchy = hierarchicalQuery.StereoType.GetStereoTypeHierarchy(session);
            return hierarchicalQueryDialogData;
        }

        /// <summary>
        /// Sets the two context flags on the dialog; when the owner's context is neither a Project
        /// nor an Organization, both keep whatever values the dialog already had.
        /// </summary>
        private void SetQueryContextProperties(HierarchicalQueryDialogData hierarchicalQueryDialogData, IElement owner)
        {
            // The session-free overload of GetElementContext is used here, unlike the other call
            // sites in this class.
            IElement elementContext = owner.GetElementContext();
            if (elementContext is Project)
            {
                hierarchicalQueryDialogData.IsOrganizationContext = false;
                // A project counts as portfolio context only when its stereotype is "Portfolio" or
                // derives from it.
                hierarchicalQueryDialogData.IsPortfolioContext = elementContext.StereoType.IsStereotypeOrSubStereotypeOf("Portfolio");
            }
            else if (elementContext is Organization)
            {
                // Organization context never counts as portfolio context.
                hierarchicalQueryDialogData.IsOrganizationContext = true;
                hierarchicalQueryDialogData.IsPortfolioContext = false;
            }
        }

        /// <summary>
        /// Builds the view data for one stored context element; the context name comes from the
        /// context element's own element context, resolved relative to the given elementContext.
        /// </summary>
        private HierarchicalQueryContextElementViewData GetQueryContextElement(RiaSession session, IElement elementContext, HierarchicalQueryContextElement hierarchicalQueryContextElement)
        {
            // Reads ContextElement three times, so the stored context element must have a non-null
            // ContextElement or this throws NullReferenceException.
            return new HierarchicalQueryContextElementViewData
            {
                EntityId = EntityService.GetEntityId(session, hierarchicalQueryContextElement),
                ContextElementName = hierarchicalQueryContextElement.ContextElement.Name,
                ContextElementId = EntityService.GetEntityId(session, hierarchicalQueryContextElement.ContextElement),
                ContextName = hierarchicalQueryContextElement.ContextElement.GetElementContext(session, elementContext).Name
            };
        }

        /// <summary>
        /// Saves a new query.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>null</returns>
        public ViewData SaveNew(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Only the first input view data is examined; if it is of another type the cast yields
            // null and the call fails below.
            HierarchicalQueryDialogData hierarchicalQueryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryDialogData;

            // The configuration is required because UpdateHierarchicalQuery reads its collections
            // without null checks.
            if ((hierarchicalQueryDialogData == null)
                || (hierarchicalQueryDialogData.QueryConfiguration == null))
            {
                throw new ArgumentException("No HierarchicalQuery data found.");
            }

            // The created query is not returned to the client; SaveNewAndQueryDialog is the
            // variant that uses it.
            this.CreateQuery(session, hierarchicalQueryDialogData);

            // Null tells the client that no follow-up dialog is needed.
            return null;
        }

        /// <summary>
        /// Saves a hierarchical query.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="queryDialogData">HierarchicalQueryDialogData</param>
        private HierarchicalQuery CreateQuery(RiaSession session, HierarchicalQueryDialogData queryDialogData)
        {
            // Every query created in one save gets the same global HierarchicalQuery stereotype,
            // including each new subquery.
            IStereoType queryStereoType = session.GetGlobalStereoTypeByType(typeof(HierarchicalQuery));
            // The owner is reloaded from the id the creation dialog stored, not taken from the
            // call's context entity.
            IElement owner = EntityService.QueryEntity<IElement>(session, queryDialogData.OwnerEntityId);
            // At most one of these two casts succeeds; if neither does, the new query gets no
            // parent package or pattern.
            IPackage parentPackage = owner as IPackage;
            Pattern parentPattern = owner as Pattern;
            // CreateHierarchicalQuery does not save; the query is first saved inside
            // UpdateHierarchicalQuery.
            HierarchicalQuery query = CreateHierarchicalQuery(session, queryStereoType, parentPackage, parentPattern, null);

            // Starts empty and collects every query in the tree by its client QueryIdentifier, so
            // that navigation infos can point at any of them.
            Dictionary<string, HierarchicalQuery> queriesByIdentifier = new Dictionary<string, HierarchicalQuery>();
            // A fresh delete list is passed and not read afterwards.
            UpdateHierarchicalQuery(session, query, queryDialogData.QueryConfiguration, queriesByIdentifier,
                queryStereoType, new List<HierarchicalQuery>());
            // Returned so that SaveNewAndQueryDialog can find the owner of the newly saved query.
            return query;
        }

        /// <summary>
        /// Prepares new hierarchical query select dialog.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>QueryDialogData</returns>
        public ViewData QuerySelectHierarchyDialog(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Only the first input is considered, and it must be the query dialog data itself.
            HierarchicalQueryDialogData queryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryDialogData;
            // The input type is checked before contextEntity is checked below, so a call that is
            // wrong on both counts reports the input error.
            if (queryDialogData == null)
            {
                throw new Exception("inputViewData must be HierarchicalQueryDialogData");
            }

            // Ids are copied as they are, so a query that is not yet saved keeps a null EntityId
            // here too.
            SelectQueryHierarchyDialogData selectQueryHierarchyDialog = new SelectQueryHierarchyDialogData
            {
                EntityId = queryDialogData.EntityId,
                OwnerEntityId = queryDialogData.OwnerEntityId,
                AvailableEntityTypes = EntityTypeService.GetAvailableEntityTypes(session, true)
            };

            // Fixed to entity hierarchy selection, because this dialog picks entities rather than
            // properties.
            Constants.SelectQueryHierarchyPropertiesDialogKind dialogType
                = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog;

            if (!(contextEntity is IElement))
            {
                throw new Exception("contextEntity must be IElement");
            }

            // The context entity must be an element because the configuration service works
            // relative to its element context.
            IElement elementContext = (contextEntity as IElement).GetElementContext(session);

            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // The service fills selectQueryHierarchyDialog in place from the incoming query dialog
            // data; the return value is ignored.
            queryConfigurationService.InitSelectHierarchyDialog(queryDialogData,
               selectQueryHierarchyDialog, dialogType, elementContext);

            return selectQueryHierarchyDialog;
        }

        /// <summary>
        /// Opens select properties dialog
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>SelectQueryHierarchyPropertiesDialogData</returns>
        public ViewData QuerySelectPropertiesDialog(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Unlike QuerySelectHierarchyDialog, this handler expects the configuration view data,
            // not the whole dialog data.
            HierarchicalQueryConfigurationViewData queryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryConfigurationViewData;
            if (queryDialogData == null)
            {
                throw new Exception("inputViewData must be HierarchicalQueryConfigurationViewData");
            }

            SelectQueryHierarchyPropertiesDialogData selectQueryHierarchyPropertiesDialog = new SelectQueryHierarchyPropertiesDialogData
            {
                EntityId = queryDialogData.EntityId,
                OwnerEntityId = queryDialogData.OwnerEntityId,
            };

            // A derived type name that is null, empty or whitespace means no derived type was
            // chosen, so the base type and context stereotype describe the root.
            if (string.IsNullOrWhiteSpace(queryDialogData.DerivedEntityOrWrapperTypeFullName))
            {
                // The base type name and its stereotype name and id are copied as a matching set;
                // they are never mixed with derived values.
                selectQueryHierarchyPropertiesDialog.EntityOrWrapperTypeFullName =
                  queryDialogData.EntityOrWrapperTypeFullName;
                selectQueryHierarchyPropertiesDialog.StereoTypeName = queryDialogData.ContextStereoTypeName;
                selectQueryHierarchyPropertiesDialog.StereoTypeId = queryDialogData.ContextStereoTypeId;
            }
            else
            {
                // WBS specific customization
                selectQueryHierarchyPropertiesDialog.EntityOrWrapperTypeFullName =
                queryDialogData.DerivedEntityOrWrapperTypeFullName;
                // When a derived type is present, the derived type name, stereotype name and
                // stereotype id all replace the base ones.
                selectQueryHierarchyPropertiesDialog.StereoTypeName = queryDialogData.DerivedContextStereoTypeName;
                selectQueryHierarchyPropertiesDialog.StereoTypeId = queryDialogData.DerivedContextStereoTypeId;
            }
            // An empty root entity view data that InitTopMostViewAndLoadEntityRelations fills in.
            selectQueryHierarchyPropertiesDialog.TopMostEntity = new SelectQueryHierarchyEntityViewData();

            // Property selection rather than filter selection; the filter variant goes through
            // QuerySelectFilterPropertiesDialog.
            Constants.SelectQueryHierarchyPropertiesDialogKind dialogType
                = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryPropertySelectionDialog;

            // Checked only after the dialog object has been built; an invalid context still throws
            // before the service is called.
            if (!(contextEntity is IElement))
            {
                throw new Exception("contextEntity must be IElement");
            }

            IElement elementContext = (contextEntity as IElement).GetElementContext(session);

            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // Fills the top-most entity and its relations in place; the dialog object itself is
            // returned.
            queryConfigurationService.InitTopMostViewAndLoadEntityRelations(queryDialogData,
               selectQueryHierarchyPropertiesDialog, dialogType, elementContext);

            return selectQueryHierarchyPropertiesDialog;
        }

        /// <summary>
        /// Looks up the localization key that an entity property info holds for one property name
        /// and returns an empty string instead of null when there is none.
        /// </summary>
        private string GetLocalizationKey(EntityPropertyInfo entityPropertyInfo, string propertyName)
        {
            // Null and empty localization lists both give string.Empty.
            if (entityPropertyInfo.Localizations == null || !entityPropertyInfo.Localizations.Any())
            {
                return string.Empty;
            }

            // Uses string.Equals, so the match is ordinal and case-sensitive, and the first
            // matching entry wins when names repeat.
            LocalizationKeyInfo localizationKeyInfo = entityPropertyInfo.Localizations.FirstOrDefault(l => l.PropertyName.Equals(propertyName));
            if (localizationKeyInfo == null)
            {
                // No entry for this property name also gives string.Empty, so callers cannot tell
                // a missing key from an empty list.
                return string.Empty;
            }

            return localizationKeyInfo.LocalizationKey;
        }

        /// <summary>
        /// Query for hierarcichal query configuration loader calls
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        public ViewData QueryRelationsAndProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each input type is optional; the first instance of each type is taken and any
            // further instances are ignored.
            SelectQueryHierarchyDialogData selectQueryHierarchyDialog
                = inputViewDatas.OfType<SelectQueryHierarchyDialogData>().FirstOrDefault();

            SelectQueryHierarchyPropertiesDialogData selectQueryHierarchyPropertiesDialog
                = inputViewDatas.OfType<SelectQueryHierarchyPropertiesDialogData>().FirstOrDefault();

            // The entity node whose relations and properties are to be loaded; it may be null and
            // is passed on as it is.
            SelectQueryHierarchyEntityViewData entityViewData
                = inputViewDatas.OfType<SelectQueryHierarchyEntityViewData>().FirstOrDefault();

            // The kind is taken from the inputs: no properties dialog means entity selection, a
            // properties dialog flagged for filters means filter selection, and otherwise property
            // selection.
            Constants.SelectQueryHierarchyPropertiesDialogKind dialogType;
            // Example: inputs holding only a SelectQueryHierarchyDialogData and an entity view
            // data lead to QueryEntityHierarchySelectionDialog.
            if (selectQueryHierarchyPropertiesDialog == null)
            {
                dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog;
            }
            else if (selectQueryHierarchyPropertiesDialog.IsSelectFilterPropertyDialog)
            {
                dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.FilterPropertySelectionDialog;
            }
            else
            {
                dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryPropertySelectionDialog;
            }

            // Takes the element context from the session rather than from contextEntity, so this
            // handler does not require the context entity to be an element.
            IElement elementContext = session.GetContextOrDefault();

            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // Whatever view data the configuration service returns goes to the client unchanged.
            return queryConfigurationService.QueryRelationsAndProperties(
                selectQueryHierarchyDialog,
                selectQueryHierarchyPropertiesDialog,
                entityViewData,
                dialogType,
                elementContext);
        }

        /// <summary>
        /// Saves an existing query.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>null</returns>
        public ViewData SaveExisting(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // As with SaveNew, only the first input view data is read.
            HierarchicalQueryDialogData queryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryDialogData;

            // QueryConfiguration is not checked here, unlike in SaveNew; UpdateHierarchicalQuery
            // reads it directly.
            if (queryDialogData == null)
            {
                throw new ArgumentException("No HierarchicalQueryDialogData found.");
            }

            // The query is reloaded by the id the edit dialog carried; a null result means another
            // user deleted it.
            HierarchicalQuery query = EntityService.QueryEntity<HierarchicalQuery>(session, queryDialogData.EntityId);
            if (query == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Needed only for subqueries newly created during this save and for an existing query
            // that somehow has no stereotype.
            IStereoType queryStereoType = session.GetGlobalStereoTypeByType(typeof(HierarchicalQuery));
            // Shared across the whole recursive update so every query in the tree is registered
            // before navigation infos are resolved against it.
            Dictionary<string, HierarchicalQuery> queriesByIdentifier = new Dictionary<string, HierarchicalQuery>();
            // Subqueries dropped by the client are collected here during the update and removed
            // only afterwards.
            List<HierarchicalQuery> queriesToDelete = new List<HierarchicalQuery>();
            // Every kept and new query has been saved and every navigation info has been pointed
            // at its target before any dropped subquery is removed.
            UpdateHierarchicalQuery(session, query, queryDialogData.QueryConfiguration, queriesByIdentifier, queryStereoType, queriesToDelete);

            // Each dropped subquery is removed together with its whole subtree by RemoveQuery.
            foreach (HierarchicalQuery queryToDelete in queriesToDelete)
            {
                // RemoveQuery is recursive, so removing a subquery also removes its own
                // subqueries.
                this.RemoveQuery(session, queryToDelete);
            }

            // Null tells the client that no follow-up dialog is needed.
            return null;
        }

        /// <summary>
        /// Deletes a query and everything it directly owns, depth first: properties, top-level
        /// joins, navigation infos, then each subquery recursively, and finally the query itself.
        /// </summary>
        private void RemoveQuery(RiaSession session, HierarchicalQuery query)
        {
            // Child rows are deleted before the query so that no owned entity is left pointing at
            // a deleted parent in the session.
            foreach (HierarchicalQueryProperty queryProperty in query.QueryProperties)
            {
                session.Delete(queryProperty);
            }
            foreach (HierarchicalQueryJoin queryJoin in query.QueryJoins)
            {
                session.Delete(queryJoin);
            }
            foreach (HierarchicalQueryNavigationInfo queryNavigationInfo in query.QueryNavigationInfos)
            {
                session.Delete(queryNavigationInfo);
            }
            // Recursion depth follows the depth of the subquery tree.
            foreach (HierarchicalQuery subQuery in query.SubQueries)
            {
                this.RemoveQuery(session, subQuery);
            }
            // Deleted last, after all its children.
            session.Delete(query);
        }

        /// <summary>
        /// Copies one query configuration view data into a stored query, saves it, registers it by
        /// identifier, then updates its children. It recurses through UpdateSubQueries for the
        /// whole subquery tree.
        /// </summary>
        private static void UpdateHierarchicalQuery(RiaSession session, HierarchicalQuery query,
            HierarchicalQueryConfigurationViewData queryConfigurationViewData, Dictionary<string, HierarchicalQuery> queriesByIdentifier,
            IStereoType queryStereoType, List<HierarchicalQuery> queriesToDelete)
        {
            // if stereotype is null then set it
            if (query.StereoType == null)
            {
                // An existing stereotype is kept; only a missing one is filled with the global
                // query stereotype.
                query.StereoType = queryStereoType;
            }

            // The base type name is overwritten every time, including with null.
            query.EntityOrWrapperTypeFullName = queryConfigurationViewData.EntityOrWrapperTypeFullName;
            IStereoType contextStereoType = null;
            // A null id clears the context stereotype, because null is assigned on the next line.
            if (queryConfigurationViewData.ContextStereoTypeId != null)
            {
                contextStereoType = EntityService.QueryEntity<IStereoType>(session, queryConfigurationViewData.ContextStereoTypeId);
            }
            query.ContextStereoType = contextStereoType;

            // As with the base type, null view data clears the stored derived type and derived
            // stereotype.
            query.DerivedEntityOrWrapperTypeFullName = queryConfigurationViewData.DerivedEntityOrWrapperTypeFullName;
            IStereoType derivedContextStereoType = null;
            if (queryConfigurationViewData.DerivedContextStereoTypeId != null)
            {
                derivedContextStereoType = EntityService.QueryEntity<IStereoType>(session, queryConfigurationViewData.DerivedContextStereoTypeId);
            }
            query.DerivedContextStereoType = derivedContextStereoType;

            // Plain display and execution settings copied one to one; the view data is the source
            // of truth for all of them.
            query.IsRow = queryConfigurationViewData.IsRow;
            query.WhereConditions = queryConfigurationViewData.WhereConditions;
            query.Icon = queryConfigurationViewData.Icon;
            query.ContextMenuConfiguration = queryConfigurationViewData.ContextMenuConfiguration;
            query.ExecutionKind = queryConfigurationViewData.ExecutionKind;
            query.Color = queryConfigurationViewData.Color;
            query.WorkloadUnit = queryConfigurationViewData.WorkloadUnit;
            query.TimeUnit = queryConfigurationViewData.TimeUnit;
            query.ShowMultiLineRTF = queryConfigurationViewData.ShowMultiLineRTF;
            query.ShowRTFAsPlainText = queryConfigurationViewData.ShowRTFAsPlainText;
            query.GridPagingIsEnabled = queryConfigurationViewData.GridPagingIsEnabled;
            query.GridPagingDefaultSize = queryConfigurationViewData.GridPagingDefaultSize;
            // A null name is stored as an empty string, so stored query names are never null after
            // a save.
            if (queryConfigurationViewData.Name == null)
            {
                query.Name = "";
            }
            else
            {
                query.Name = queryConfigurationViewData.Name;
            }
            // Saved before the children are updated, so joins, properties, subqueries and
            // navigation infos created below reference a query known to the session.
            session.SaveOrUpdate(query);

            // Dictionary.Add throws ArgumentException if two queries in one tree share a
            // QueryIdentifier, which aborts the whole save.
            queriesByIdentifier.Add(queryConfigurationViewData.QueryIdentifier, query);

            // One joins dictionary per query: properties may only refer to joins of their own
            // query.
            Dictionary<string, HierarchicalQueryJoin> joinsByIdentifier = new Dictionary<string, HierarchicalQueryJoin>();
            // Joins must be updated before properties, because UpdateQueryProperties resolves each
            // property's join through joinsByIdentifier.
            UpdateQueryJoins(session, queryConfigurationViewData.QueryJoins.Items.ToList(), query, null, joinsByIdentifier);
            UpdateQueryProperties(session, queryConfigurationViewData, query, joinsByIdentifier);
            // Subqueries must be updated before navigation infos, so that queriesByIdentifier
            // already holds every query of this subtree when navigation targets are looked up.
            UpdateSubQueries(session, queryConfigurationViewData.SubQueries.Items.ToList(), query, queriesByIdentifier, queryStereoType, queriesToDelete);
            // A navigation info may target this query, any query saved earlier in the same save,
            // or any query in this query's subtree; a target not yet registered gives
            // KeyNotFoundException.
            UpdateQueryNavigationInfos(session, queryConfigurationViewData.QueryNavigationInfos.Items.ToList(), query, queriesByIdentifier);
            UpdateQueryContextElements(session, queryConfigurationViewData.ContextElements.Items.ToList(), query);

            // Save command items to query
            ViewDataServiceFactory.SaveOwnedEntityList(session, query, query.GetChildQueryCommandItems(session), queryConfigurationViewData.CommandItems);

            // Save pattern items to query
            ViewDataServiceFactory.SaveOwnedEntityList(session, query, query.GetChildQueryPatternItems(session), queryConfigurationViewData.PatternItems);
        }

        /// <summary>
        /// Reconciles the stored joins under one parent, either the query itself when parentJoin is
        /// null or another join, with the view data list, and recurses into nested joins.
        /// </summary>
        private static void UpdateQueryJoins(RiaSession session, List<HierarchicalQueryJoinViewData> queryJoinViewDatas, HierarchicalQuery query, HierarchicalQueryJoin parentJoin,
            Dictionary<string, HierarchicalQueryJoin> joinsByIdentifier)
        {
            // A working copy of the stored joins; matched joins are removed from it, so whatever
            // remains at the end has no view data and is deleted.
            List<HierarchicalQueryJoin> existingJoins;
            if (parentJoin == null)
            {
                existingJoins = query.QueryJoins.ToList();
            }
            else
            {
                existingJoins = parentJoin.QueryJoins.ToList();
            }

            foreach (HierarchicalQueryJoinViewData queryJoinViewData in queryJoinViewDatas)
            {
                // Stereotype ids are resolved to entities first, because the match below compares
                // stereotype references, not ids.
                IStereoType contextStereoType = null;
                if (queryJoinViewData.ContextStereoTypeId != null)
                {
                    contextStereoType = EntityService.QueryEntity<IStereoType>(session, queryJoinViewData.ContextStereoTypeId);
                }

                IStereoType derivedContextStereoType = null;
                if (queryJoinViewData.DerivedContextStereoTypeId != null)
                {
                    derivedContextStereoType = EntityService.QueryEntity<IStereoType>(session, queryJoinViewData.DerivedContextStereoTypeId);
                }

                // Stored joins are matched by value: navigation property, both type names and both
                // stereotypes must be equal. Changing any of these therefore replaces the join
                // with a new one instead of editing it.
                HierarchicalQueryJoin queryJoin = existingJoins.FirstOrDefault(qj => qj.NavigationProperty == queryJoinViewData.NavigationProperty
                    && qj.EntityOrWrapperTypeFullName == queryJoinViewData.EntityOrWrapperTypeFullName
                    && qj.ContextStereoType == contextStereoType
                    && qj.DerivedEntityOrWrapperTypeFullName == queryJoinViewData.DerivedEntityOrWrapperTypeFullName
                    && qj.DerivedContextStereoType == derivedContextStereoType);

                // SourceArtifactPropertyName is not part of the match and is written only when a
                // join is created, so an existing join keeps its stored value.
                if (queryJoin == null)
                {
                    queryJoin = CreateQueryJoin(session, queryJoinViewData, contextStereoType, derivedContextStereoType, query, parentJoin);
                }
                else
                {
                    // Removing the match stops two identical view data entries from claiming the
                    // same stored join; the second one gets a newly created join.
                    existingJoins.Remove(queryJoin);
                }

                // Add throws ArgumentException on a repeated QueryJoinIdentifier anywhere in one
                // query's join tree.
                joinsByIdentifier.Add(queryJoinViewData.QueryJoinIdentifier, queryJoin);

                // Recursively update query joins
                UpdateQueryJoins(session, queryJoinViewData.QueryJoins.Items, query, queryJoin, joinsByIdentifier);
            }

            // Stored joins at this level with no matching view data are deleted; their nested
            // joins are not visited by this loop.
            foreach (HierarchicalQueryJoin queryJoin in existingJoins)
            {
                session.Delete(queryJoin);
            }
        }

        /// <summary>
        /// Creates and saves a join attached either directly to the query or under a parent join,
        /// never both.
        /// </summary>
        private static HierarchicalQueryJoin CreateQueryJoin(RiaSession session, HierarchicalQueryJoinViewData queryJoinViewData,
            IStereoType contextStereoType, IStereoType derivedContextStereoType, HierarchicalQuery query, HierarchicalQueryJoin parentJoin)
        {
            HierarchicalQueryJoin queryJoin = new HierarchicalQueryJoin();
            // A top-level join points to the query; a nested join points only to its parent join,
            // not to the query.
            if (parentJoin == null)
            {
                queryJoin.ParentQuery = query;
            }
            else
            {
                queryJoin.ParentQueryJoin = parentJoin;
            }
            queryJoin.NavigationProperty = queryJoinViewData.NavigationProperty;
            queryJoin.SourceArtifactPropertyName = queryJoinViewData.SourceArtifactPropertyName;
            queryJoin.EntityOrWrapperTypeFullName = queryJoinViewData.EntityOrWrapperTypeFullName;
            queryJoin.ContextStereoType = contextStereoType;
            queryJoin.DerivedEntityOrWrapperTypeFullName = queryJoinViewData.DerivedEntityOrWrapperTypeFullName;
            queryJoin.DerivedContextStereoType = derivedContextStereoType;
            // Saved at once so that nested joins created in the recursion can reference it.
            session.SaveOrUpdate(queryJoin);
            return queryJoin;
        }

        /// <summary>
        /// Reconciles the query's context elements with the view data, matching by the referenced
        /// element.
        /// </summary>
        private static void UpdateQueryContextElements(RiaSession session, List<HierarchicalQueryContextElementViewData> queryContextElementViewDatas, HierarchicalQuery query)
        {
            List<HierarchicalQueryContextElement> existingQueryContextElements = query.ContextElements.ToList();

            foreach (HierarchicalQueryContextElementViewData queryContextElementViewData in queryContextElementViewDatas)
            {
                // A context element id that no longer resolves to an element is treated as a
                // concurrent delete and aborts the save.
                var contextElement = EntityService.QueryEntity(session, queryContextElementViewData.ContextElementId) as IElement;
                if (contextElement == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }
                // Matched by entity reference, so each stored link is reused when the same element
                // is sent again.
                HierarchicalQueryContextElement queryContextElement = existingQueryContextElements.FirstOrDefault(ce => ce.ContextElement == contextElement);

                if (queryContextElement == null)
                {
                    // The returned entity is not used further in this loop; creating it is enough
                    // because CreateQueryContextElement saves it.
                    queryContextElement = CreateQueryContextElement(session, contextElement, query);
                }
                else
                {
                    // Removed from the working copy so that it survives the delete loop below.
                    existingQueryContextElements.Remove(queryContextElement);
                }
            }

            // Stored context elements whose element was not sent by the client are deleted.
            foreach (HierarchicalQueryContextElement queryContextElement in existingQueryContextElements)
            {
                session.Delete(queryContextElement);
            }
        }

        /// <summary>
        /// Creates the link between a query and one context element and saves it at once.
        /// </summary>
        private static HierarchicalQueryContextElement CreateQueryContextElement(RiaSession session, IElement contextElement, HierarchicalQuery query)
        {
            HierarchicalQueryContextElement queryContextElement = new HierarchicalQueryContextElement();
            queryContextElement.HierarchicalQuery = query;
            queryContextElement.ContextElement = contextElement;
            session.SaveOrUpdate(queryContextElement);
            return queryContextElement;
        }

        /// <summary>
        /// Reconciles the query's properties with the view data, matching by stored entity id, and
        /// links each property to its join through joinsByIdentifier.
        /// </summary>
        private static void UpdateQueryProperties(RiaSession session, HierarchicalQueryConfigurationViewData queryConfigurationViewData,
            HierarchicalQuery query, Dictionary<string, HierarchicalQueryJoin> joinsByIdentifier)
        {
            // Working copy of stored properties; whatever is left after the loop was dropped by
            // the client.
            List<HierarchicalQueryProperty> existingQueryProperties = query.QueryProperties.ToList();

            foreach (HierarchicalQueryPropertyViewData queryPropertyViewData in queryConfigurationViewData.QueryProperties.Items)
            {
                HierarchicalQueryProperty queryProperty = null;
                // Properties without an entity id are new; those with one are looked up among this
                // query's stored properties only.
                if (queryPropertyViewData.EntityId != null)
                {
                    // long.Parse throws FormatException if the id string is not a number; an id of
                    // a property of another query does not match and creates a new property.
                    queryProperty = existingQueryProperties.FirstOrDefault(p => p.Id == long.Parse(queryPropertyViewData.EntityId.Id));
                }

                // A missing or unmatched id leads to a new property that is saved after its fields
                // are set below.
                if (queryProperty == null)
                {
                    queryProperty = CreateQueryProperty(session, query);
                }
                else
                {
                    existingQueryProperties.Remove(queryProperty);
                }

                // All fields are overwritten from the view data for both new and existing
                // properties.
                queryProperty.PropertyName = queryPropertyViewData.PropertyName;
                queryProperty.DisplayName = queryPropertyViewData.DisplayName;
                queryProperty.PropertyKind = queryPropertyViewData.PropertyKind;
                queryProperty.SortIndex = queryPropertyViewData.SortIndex;
                queryProperty.SortOrder = queryPropertyViewData.SortOrder;
                queryProperty.Position = queryPropertyViewData.Position;
                queryProperty.DateTimeFormat = queryPropertyViewData.DateTimeFormat;
                queryProperty.CalculatedPropertyFullTypeName = queryPropertyViewData.CalculatedPropertyFullTypeName;
                // An empty or null join identifier means the property belongs to the query's root
                // entity; a non-empty identifier must have been registered by UpdateQueryJoins,
                // otherwise the indexer throws KeyNotFoundException.
                if (!string.IsNullOrEmpty(queryPropertyViewData.QueryJoinIdentifier))
                {
                    queryProperty.QueryJoin = joinsByIdentifier[queryPropertyViewData.QueryJoinIdentifier];
                }
                else
                {
                    queryProperty.QueryJoin = null;
                }

                // Layout settings are stored in serialized form; null view data clears them.
                if (queryPropertyViewData.LayoutSettings 
                    != null)
                {
                    queryProperty.LayoutSettings = HierarchicalQueryPropertyLayoutSettingsSerializer.Serialize(queryPropertyViewData.LayoutSettings);
                }
                else 
                {
                    queryProperty.LayoutSettings = null;
                }

                // New properties are first saved here, after every field, including the join, has
                // been set.
                session.SaveOrUpdate(queryProperty);
            }

            // Each dropped property has its join link cleared before it is deleted.
            foreach (HierarchicalQueryProperty queryProperty in existingQueryProperties)
            {
                queryProperty.QueryJoin = null;
                session.Delete(queryProperty);
            }
        }

        /// <summary>
        /// Builds a new property attached to the query without saving it; UpdateQueryProperties
        /// saves it once its fields are filled.
        /// </summary>
        private static HierarchicalQueryProperty CreateQueryProperty(RiaSession session, HierarchicalQuery query)
        {
            return new HierarchicalQueryProperty
            {
                HierarchicalQuery = query
            };
        }

        /// <summary>
        /// Reconciles the direct subqueries of parentQuery with the view data, recursing through
        /// UpdateHierarchicalQuery for each one; dropped subqueries are only queued in
        /// queriesToDelete.
        /// </summary>
        private static void UpdateSubQueries(RiaSession session, List<HierarchicalQueryConfigurationViewData> queryViewDatas,
            HierarchicalQuery parentQuery, Dictionary<string, HierarchicalQuery> queriesByIdentifier,
            IStereoType queryStereoType, List<HierarchicalQuery> queriesToDelete)
        {
            // Only direct children of this query are candidates, so a subquery moved under another
            // parent is not matched and is created anew.
            List<HierarchicalQuery> existingSubQueries = parentQuery.SubQueries.ToList();

            foreach (HierarchicalQueryConfigurationViewData queryConfigurationViewData in queryViewDatas)
            {
                HierarchicalQuery query = null;
                if (queryConfigurationViewData.EntityId != null)
                {
                    // long.Parse throws FormatException on a non-numeric id; an id matching no
                    // direct child gives a new subquery.
                    query = existingSubQueries.FirstOrDefault(q => q.Id == long.Parse(queryConfigurationViewData.EntityId.Id));
                }

                if (query == null)
                {
                    // New subqueries get the shared query stereotype and only a parent query, no
                    // package or pattern.
                    query = CreateHierarchicalQuery(session, queryStereoType, null, null, parentQuery);
                }
                else
                {
                    existingSubQueries.Remove(query);
                }

                // Recursion: the subquery is saved, registered in queriesByIdentifier and has its
                // own children updated before the next sibling is handled.
                UpdateHierarchicalQuery(session, query, queryConfigurationViewData, queriesByIdentifier, queryStereoType, queriesToDelete);
            }

            // Dropped subqueries are deferred, not deleted here; SaveExisting removes them after
            // the whole tree is done.
            foreach (HierarchicalQuery query in existingSubQueries)
            {
                queriesToDelete.Add(query);
            }
        }

        /// <summary>
        /// Builds an unsaved query with the given stereotype and sets only the parent links that
        /// are not null; callers pass exactly one parent.
        /// </summary>
        private static HierarchicalQuery CreateHierarchicalQuery(RiaSession session, IStereoType queryStereoType, IPackage parentPackage, Pattern parentPattern, HierarchicalQuery parentQuery)
        {
            HierarchicalQuery query = new HierarchicalQuery
            {
                StereoType = queryStereoType
            };

            if (parentPackage != null)
            {
                query.ParentPackage = parentPackage;
            }
            if (parentPattern != null)
            {
                query.ParentPattern = parentPattern;
            }
            if (parentQuery != null)
            {
                query.ParentQuery = parentQuery;
            }

            return query;
        }

        /// <summary>
        /// Reconciles the query's navigation infos with the view data, matching by stored entity
        /// id, and resolves each target query through queriesByIdentifier.
        /// </summary>
        private static void UpdateQueryNavigationInfos(RiaSession session, List<HierarchicalQueryNavigationInfoViewData> queryNavigationInfoViewDatas,
            HierarchicalQuery query, Dictionary<string, HierarchicalQuery> queriesByIdentifier)
        {
            // Working copy; entries left after the loop are deleted.
            List<HierarchicalQueryNavigationInfo> existingNavigationInfos = query.QueryNavigationInfos.ToList();

            foreach (HierarchicalQueryNavigationInfoViewData queryNavigationInfoViewData in queryNavigationInfoViewDatas)
            {
                HierarchicalQueryNavigationInfo navigationInfo = null;
                if (queryNavigationInfoViewData.EntityId != null)
                {
                    // Matches only this query's stored navigation infos; a non-numeric id makes
                    // long.Parse throw FormatException.
                    navigationInfo = existingNavigationInfos.FirstOrDefault(q => q.Id == long.Parse(queryNavigationInfoViewData.EntityId.Id));
                }

                if (navigationInfo == null)
                {
                    navigationInfo = CreateHierarchicalQueryNavigationInfo(session, query);
                }
                else
                {
                    existingNavigationInfos.Remove(navigationInfo);
                }

                navigationInfo.NavigationPath = queryNavigationInfoViewData.NavigationPath;
                navigationInfo.SourceArtifactPropertyName = queryNavigationInfoViewData.SourceArtifactPropertyName;
                // The target is looked up by the client QueryIdentifier, which must belong to a
                // query registered earlier in this save; otherwise KeyNotFoundException aborts it.
                navigationInfo.TargetQuery = queriesByIdentifier[queryNavigationInfoViewData.QueryIdentifier];
                navigationInfo.Color = queryNavigationInfoViewData.Color;
                navigationInfo.WhereConditions = queryNavigationInfoViewData.WhereConditions;

                // New navigation infos are first saved here, after all fields are set.
                session.SaveOrUpdate(navigationInfo);
            }

            foreach (HierarchicalQueryNavigationInfo queryNavigationInfo in existingNavigationInfos)
            {
                // The target link is cleared before deletion, as with dropped properties and their
                // joins.
                queryNavigationInfo.TargetQuery = null;
                session.Delete(queryNavigationInfo);
            }
        }

        /// <summary>
        /// Builds a new navigation info attached to the query without saving it;
        /// UpdateQueryNavigationInfos saves it after filling its fields.
        /// </summary>
        private static HierarchicalQueryNavigationInfo CreateHierarchicalQueryNavigationInfo(RiaSession session,
            HierarchicalQuery query)
        {
            return new HierarchicalQueryNavigationInfo
            {
                HierarchicalQuery = query
            };
        }

        /// <summary>
        /// Saves a new query and prepares new query select dialog.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>QueryDialogData</returns>
        public ViewData SaveNewAndQueryDialog(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // The same validation as SaveNew, so both entry points accept the same input.
            HierarchicalQueryDialogData hierarchicalQueryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryDialogData;

            if ((hierarchicalQueryDialogData == null)
                || (hierarchicalQueryDialogData.QueryConfiguration == null))
            {
                throw new ArgumentException("No HierarchicalQuery data found.");
            }

            // Saves the new query tree, then uses its parent links to find the owner again.
            HierarchicalQuery hierarchicalQuery = this.CreateQuery(session, hierarchicalQueryDialogData);

            // The owner is taken from the saved query rather than from the dialog's owner id, so
            // the new dialog targets the package or pattern the query was actually attached to.
            IElement owner = null;
            if (hierarchicalQuery.ParentPackage != null)
            {
                owner = hierarchicalQuery.ParentPackage;
            }
            else if (hierarchicalQuery.ParentPattern != null)
            {
                owner = hierarchicalQuery.ParentPattern;
            }
            else
            {
                // A query with neither parent package nor parent pattern yields null, as SaveNew
                // does.
                return null;
            }

            // The cast holds because QueryCreateQueryDialog always returns a
            // HierarchicalQueryDialogData.
            HierarchicalQueryDialogData queryCreateQueryDialog = (HierarchicalQueryDialogData)this.QueryCreateQueryDialog(session, owner);

            return queryCreateQueryDialog;
        }

        /// <summary>
        /// Opens select properties dialog
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>SelectQueryHierarchyPropertiesDialogData</returns>
        public ViewData QuerySelectFilterPropertiesDialog(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Expects the configuration view data, as QuerySelectPropertiesDialog does.
            HierarchicalQueryConfigurationViewData queryDialogData =
                inputViewDatas.FirstOrDefault() as HierarchicalQueryConfigurationViewData;
            if (queryDialogData == null)
            {
                throw new Exception("inputViewData must be HierarchicalQueryConfigurationViewData");
            }

            // Only the first filter's condition is considered; a null filter list, an empty list
            // or a condition of another type all give null.
            HierarchicalQueryCondition whereCondition = filter == null ? null : filter.Select(f => f.Condition).FirstOrDefault() as HierarchicalQueryCondition;

            // A condition without a property name is treated as no condition, so the dialog opens
            // without a preselection.
            if (whereCondition != null
                && string.IsNullOrWhiteSpace(whereCondition.PropertyName))
            {
                whereCondition = null;
            }


            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // The configuration service builds and returns the whole dialog; contextEntity is
            // passed on without the IElement check the other dialog handlers make.
            return queryConfigurationService.SelectFilterPropertiesDialog(contextEntity, queryDialogData, whereCondition);
        }

        #region WBS specific methods

        /// <summary>
        /// Queries derived entity type options for new element to be derivded.
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewData containing entity information</param>
        /// <param name="filter">none</param>
        public ViewData QueryDerivedEntityType(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is IElement))
            {
                throw new Exception("contextEntity must be IElement");
            }

            // The element context is resolved before the inputs are validated, so a bad context
            // entity is reported first.
            IElement elementContext = (contextEntity as IElement).GetElementContext(session);

            SelectQueryHierarchyEntityViewData entityViewData = inputViewDatas.OfType<SelectQueryHierarchyEntityViewData>().FirstOrDefault();
            DerivedEntityTypeViewData derivedEntityType = inputViewDatas.OfType<DerivedEntityTypeViewData>().FirstOrDefault();

            // Both the entity node and the chosen derived type are required.
            if (entityViewData == null || derivedEntityType == null)
            {
                throw new Exception("invalid inputViewDatas");
            }

            // Defaults to entity hierarchy selection when no properties dialog data is sent; the
            // rule is the same as in QueryRelationsAndProperties.
            Constants.SelectQueryHierarchyPropertiesDialogKind dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog;

            SelectQueryHierarchyPropertiesDialogData dialogData = inputViewDatas.OfType<SelectQueryHierarchyPropertiesDialogData>().FirstOrDefault();
            if (dialogData != null)
            {
                if (dialogData.IsSelectFilterPropertyDialog)
                {
                    dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.FilterPropertySelectionDialog;
                }
                else
                {
                    dialogType = Constants.SelectQueryHierarchyPropertiesDialogKind.QueryPropertySelectionDialog;
                }
            }

            // Not a copy: derivedEntityViewData and entityViewData are the same object, so the
            // input node is changed in place and returned.
            SelectQueryHierarchyEntityViewData derivedEntityViewData = entityViewData;
            // An instance id of 0 and a new GUID identifier make the node separate from the entity
            // it was derived from.
            derivedEntityViewData.InstanceId = 0;
            derivedEntityViewData.EntityIdentifier = Guid.NewGuid().ToString();
            // The base type fields are left as they are; the derived type and stereotype are
            // stored beside them.
            derivedEntityViewData.DerivedEntityOrWrapperTypeFullName = derivedEntityType.EntityOrWrapperTypeFullName;
            derivedEntityViewData.DerivedStereoTypeId = derivedEntityType.StereoTypeId;
            derivedEntityViewData.DerivedStereoTypeName = derivedEntityType.StereoTypeName;
            derivedEntityViewData.IsDerived = true;
            // The node is pre-checked only in entity hierarchy selection; in either properties
            // dialog it starts unchecked.
            derivedEntityViewData.IsChecked = dialogType == Constants.SelectQueryHierarchyPropertiesDialogKind.QueryEntityHierarchySelectionDialog;
            // A derived node cannot be derived again.
            derivedEntityViewData.CanBeDerived = false;

            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // Loads properties and relations into the node for the chosen dialog kind; the four
            // null arguments are passed through as they are.
            queryConfigurationService.LoadEntityPropertiesAndRelations(elementContext, dialogType, derivedEntityViewData, null, null, null, null);

            // Set after loading, so the node is returned collapsed whatever the loader set.
            derivedEntityViewData.IsExpanded = false;
            return derivedEntityViewData;
        }

        /// <summary>
        /// Opens select properties dialog for derived entity type
        /// </summary>
        /// <param name="session">Session context</param>
        /// <param name="contextEntity">Entity owning the query</param>
        /// <param name="inputViewDatas">Input ViewDatas collection</param>
        /// <param name="filter">Select filter</param>
        /// <returns>SelectQueryHierarchyPropertiesDialogData</returns>
        public ViewData QuerySelectDerivedEntityTypeDialog(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first entity node in the inputs is used.
            SelectQueryHierarchyEntityViewData entityViewData = inputViewDatas.OfType<SelectQueryHierarchyEntityViewData>().FirstOrDefault();
            if (entityViewData == null)
            {
                throw new Exception("invalid inputViewDatas");
            }

            // Starts as the node's full type name; the call below may split it.
            string entityOrWrapperTypeFullName = entityViewData.EntityOrWrapperTypeFullName;
            string stereoTypeName = null;
            // The boolean result is ignored; both out parameters overwrite the locals, so the
            // dialog always gets the values the utility sets.
            Utils.EntityPropertyInfoUtil.IsCompositeEntityTypeName(entityOrWrapperTypeFullName, out entityOrWrapperTypeFullName, out stereoTypeName);
            SelectDerivedEntityTypeDialogData derivedEntityTypeDialog = new SelectDerivedEntityTypeDialogData
            {
                EntityOrWrapperTypeFullName = entityOrWrapperTypeFullName,
                StereoTypeName = stereoTypeName
            };

            HierarchicalQueryConfigurationService queryConfigurationService = new HierarchicalQueryConfigurationService(session);
            // Derived types offered for the type name and stereotype name that came out of the
            // split.
            List<DerivedEntityTypeViewData> derivedEntityTypes = queryConfigurationService.GetDerivedEntityTypes(entityOrWrapperTypeFullName, stereoTypeName);
            // Wrapped in a view data collection so the list can be sent to the client inside the
            // dialog data.
            derivedEntityTypeDialog.DerivedEntityTypes = new ViewDataCollection<DerivedEntityTypeViewData>(derivedEntityTypes);

            return derivedEntityTypeDialog;
        }

        #endregion // WBS specific methods

        #endregion // RIA service methods
    }
}
