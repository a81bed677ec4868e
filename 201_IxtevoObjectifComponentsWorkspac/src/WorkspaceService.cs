#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices
{
    public partial class WorkspaceService : IModelService
    {
        #region IModelService Members

        /// <summary>
        /// Refreshes the workspace state based on the given contextEntity and inputViewDatas.
        /// Used when the workspace reenters from a differentcontext.
        /// </summary>
        /// <param name="session">Ria session providing the context.</param>
        /// <param name="contextEntity">Context entity, may have been modified since workspace has been left.</param>
        /// <param name="inputViewDatas">Input view datas including the WorkspaceMenuViewData which is the main input for redefining the workspace based on the new context.</param>
        /// <param name="filter">Additional filter. Not used in the implementation.</param>
        /// <returns>Refreshed WorkspaceMenuViewData.</returns>
        public ViewData RefreshWorkspace(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is looked at, and it must be a WorkspaceMenuViewData.
            // An empty sequence gives null, which fails the type check.
            if (inputViewDatas == null)
                throw new ArgumentNullException("inputViewDatas");

            ViewData inputViewData = inputViewDatas.FirstOrDefault();
            if (inputViewData is WorkspaceMenuViewData == false)
                throw new Exception("wrong InputViewData for RefreshWorkspace Servicemethod. WorkspaceMenuViewData expected.");

            // The menu is built fresh and is not derived from the input. Only its InstanceId is
            // carried over, so the client can match the reply to the pane that asked.
            WorkspaceMenuViewData result = ViewDataServiceFactory.QueryViewData<WorkspaceMenuViewData>(session, null, 0);
            result.InstanceId = inputViewData.InstanceId;

            return result;
        }

        /// <summary>
        /// Queries whether the session's current user can open the provided context.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Entity context.</param>
        /// <param name="inputViewDatas">Input view datas.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>View data, of which the BooleanResult indicates whether the context can be opened.</returns>
        public ViewData CurrentUserCanOpenContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ResultViewData result = ViewDataServiceFactory.InitViewData<ResultViewData>(session, null, 0, null);
            DatabaseUser currentUser = session.GetDatabaseUser();

            // Administrators skip every check, including the archived-project check, whatever the
            // context type is.
            if (currentUser.IsAdministrator)
            {
                result.BooleanResult = true;
                return result;
            }

            if (contextEntity is Project)
            {
                Project context = ((Project)contextEntity);
                result.BooleanResult = currentUser.CanOpenProject(context);

                // The message is only a hint for the client. BooleanResult alone decides the
                // outcome, and StringResult may stay unset even when the answer is false.
                if (!result.BooleanResult)
                {
                    if (context.ProjectStatus == ProjectStatusKind.Archived)
                    {
                        result.StringResult = string.Format("_MESSAGE_|OpenProject_ArchiveProject_OpenErrorMessage|{0}", context.Name);
                    }
                    else
                    {
                        // A project user that is present and enabled gets the disabled-user
                        // message here; a null project user gets no message.
                        ProjectUser projectUser = currentUser.GetProjectUser(context);
                        if (projectUser != null && !projectUser.IsDisabled)
                            result.StringResult = string.Format("_MESSAGE_|OpenProject_DisabledProjectUser_OpenErrorMessage|{0}", context.Name);
                    }
                }

                return result;
            }

            if (contextEntity is Organization)
            {
                result.BooleanResult = currentUser.CanOpenOrganization((Organization)contextEntity);
                return result;
            }

            // Any context that is neither a Project nor an Organization, including null, is
            // refused for non-administrators.
            result.BooleanResult = false;
            return result;
        }

        /// <summary>
        /// Queries the organization of the user in the context.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Entity context.</param>
        /// <param name="inputViewDatas">Input view datas.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>Organization view data of the user.</returns>
        public ViewData QueryUserOrganization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null context also fails this check, because "is" is false for null.
            if (contextEntity is User == false)
                throw new Exception("contextEntity must be User");

            User user = (User)contextEntity;
            return ViewDataServiceFactory.QueryViewData<WorkspaceOrganizationViewData>(session, user.ParentOrganization, 0);
        }

        /// <summary>
        /// Executes an operation using the operation id.
        /// Should be used when the operation should be callable via a dynamic interface.
        /// </summary>
        /// <param name="operationId">The operation id.</param>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Entity context.</param>
        /// <param name="inputViewDatas">Input view datas.</param>
        /// <param name="filter">Filter.</param>
        /// <returns>Return view data depending on the operation.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Unknown ids throw, so each new service method must also be added here to be
            // reachable by id.
            ViewData result = null;
            if (operationId == "RefreshWorkspace")
            {
                result = this.RefreshWorkspace(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CurrentUserCanOpenContext")
            {
                result = this.CurrentUserCanOpenContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryUserOrganization")
            {
                result = this.QueryUserOrganization(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CanRemovePropertyTypes")
            {
                // A hard cast on the first input: if it has another type this throws
                // InvalidCastException. An empty input passes null through.
                result = this.CanRemovePropertyTypes(session, contextEntity, (StereoTypeDetailViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "DeleteStereoType")
            {
                result = this.DeleteStereoType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveWorkspacePaneSettings")
            {
                result = this.SaveWorkspacePaneSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitWorkspacePaneContentView")
            {
                result = this.InitWorkspacePaneContentView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDefaultFormId")
            {
                result = this.GetDefaultFormId(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDefaultQueryFormId")
            {
                result = this.GetDefaultQueryFormId(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryConfigureFormulaPropertyTypeDialog")
            {
                result = this.QueryConfigureFormulaPropertyTypeDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetLastOpenedContextId")
            {
                result = this.GetLastOpenedContextId(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDefaultCreateFormId")
            {
                // Same hard cast as above. A null view data reaches InternalGetDefaultFormId,
                // which rejects it.
                result = this.GetDefaultCreateFormId(session, contextEntity, (DefaultFormQueryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "GetDefaultEditFormId")
            {
                result = this.GetDefaultEditFormId(session, contextEntity, (DefaultFormQueryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Queries whether the present property types in the input view data can be deleted.
        /// Only property types with default value NULL can be deleted for now.
        /// </summary>
        /// <param name="session">Ria session providing the context.</param>
        /// <param name="contextEntity">The IStereoType the inputViewData is based on.</param>
        /// <param name="inputViewData">View data containing the property types which can be removed.</param>
        /// <param name="filter">Additional filter. Not used in the method.</param>
        /// <returns>ResultViewData providing the result.</returns>
        public ViewData CanRemovePropertyTypes(RiaSession session, object contextEntity, StereoTypeDetailViewData inputViewData, IEnumerable<Filter> filter)
        {
            IStereoType entity = contextEntity as IStereoType;
            if (entity == null)
                throw new ArgumentException("contextEntity");

            // Starts at true, so a stereotype with no matching property types is reported as
            // removable.
            var result = new ResultViewData { BooleanResult = true };

            //Check properties with NULL default value in the database
            foreach (IPropertyType curPropertyType in entity.GetContextPropertyTypes(session.GetContext()))
            {
                EntityId curEntityId = EntityService.GetEntityId(session, curPropertyType);

                // Only property types the client listed are checked. Client items without an
                // EntityId are ignored, and ids compare regardless of version.
                if (inputViewData.PropertyTypes.Items.Any(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(curEntityId)))
                {
                    ICriteria nhibernateCriteria = session.GetNHibernateSession().CreateCriteria<IProperty>().Add(Restrictions.Eq("PropertyType", curPropertyType));
                    // The property that holds the type's default value is excluded, so a type
                    // whose only property is its default still counts as removable.
                    if (curPropertyType.DefaultValue != null)
                    {
                        nhibernateCriteria.Add(Restrictions.Not(Restrictions.Eq("Id", curPropertyType.DefaultValue.Id)));
                    }

                    ICriteria customizedViewAttributeCriteria = session.GetNHibernateSession().CreateCriteria<CustomizedViewAttribute>().Add(Restrictions.Eq("StereoTypePropertyType", curPropertyType));
                    ICriteria profilePropertyTypeCriteria = session.GetNHibernateSession().CreateCriteria<ProfilePropertyType>().Add(Restrictions.Eq("PropertyType", curPropertyType));
                    // Any other property, customized view attribute or profile entry using the
                    // type makes the whole answer false. The loop stops at the first hit.
                    if (nhibernateCriteria.List().Count + customizedViewAttributeCriteria.List().Count + profilePropertyTypeCriteria.List().Count > 0)
                    {
                        result.BooleanResult = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes a StereoType.
        /// </summary>
        /// <param name="session">Ria session providing the context.</param>
        /// <param name="contextEntity">The IStereoType to be deleted.</param>
        /// <param name="inputViewDatas">Not used.</param>
        /// <param name="filter">Not used.</param>
        /// <returns>Operation result providing the result.</returns>
        public ViewData DeleteStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IStereoType stereotypeToDelete = contextEntity as IStereoType;
            if (stereotypeToDelete == null)
                throw new ArgumentException("contextEntity");

            if (stereotypeToDelete.BuildIn == 1)
                throw new InvalidOperationException(String.Format("_MESSAGE_|WorkspaceService_Exception_CannotRemoveBuildInStereotype|{0}", stereotypeToDelete.Name));

            IElement currentContext = session.GetContextOrDefault();

            // The list is materialised once and shared with the recursive delete, which shrinks it
            // as it goes.
            List<IStereoType> subStereotypes = stereotypeToDelete.GetAllSubStereoTypes(session).ToList();
            // A built-in stereotype anywhere below the target also blocks the delete, not just a
            // built-in target. This check runs before the dependency queries, so it can fail
            // without hitting the database.
            IStereoType buildInSubStereotype = subStereotypes.FirstOrDefault(cur => cur.BuildIn == 1);
            if (buildInSubStereotype != null)
                throw new InvalidOperationException(String.Format("_MESSAGE_|WorkspaceService_Exception_CannotRemoveBuildInStereotype|{0}", buildInSubStereotype.Name));

            // The stereotype itself is appended after its subs, so when several are in use the
            // first sub-stereotype found is named in the message. Any single dependency blocks the
            // whole delete, so nothing is removed partially.
            IStereoType stereotypeWithDependencies = subStereotypes.Concat(new[] { stereotypeToDelete }).ToList().FirstOrDefault(cur => HasDependencies(session, cur));

            if (stereotypeWithDependencies != null)
                throw new InvalidOperationException(String.Format("_MESSAGE_|WorkspaceService_Exception_StereotypeStillInUse|{0}", stereotypeWithDependencies.Name));

            DeleteStereotypeAndSubStereotypes(session, stereotypeToDelete, subStereotypes, currentContext);

            return null;
        }

        /// <summary>
        /// Deletes children before their parent: each pass picks a remaining sub-stereotype whose
        /// SuperStereotype is this one and recurses into it. The recursive call removes that child
        /// from the shared list, so the loop ends once no direct child is left. Without that
        /// removal the loop would never end.
        /// </summary>
        private void DeleteStereotypeAndSubStereotypes(RiaSession session, IStereoType stereotypeToDelete, List<IStereoType> subStereotypes, IElement currentContext)
        {
            IStereoType curSubStereotype;
            // Matches by reference on SuperStereotype, so only sub-stereotypes present in the list
            // are found. A deeper descendant is reached through its own parent's recursive call.
            while ((curSubStereotype = subStereotypes.FirstOrDefault(cur => cur.SuperStereotype == stereotypeToDelete)) != null)
            {
                DeleteStereotypeAndSubStereotypes(session, curSubStereotype, subStereotypes, currentContext);
            }

            // Both lookups run before anything is removed, so each one still sees the stereotype
            // as it was.
            UniqueIdSettings uniqueIdSettings = stereotypeToDelete.GetUniqueIdSettings(session, currentContext);
            UniqueId uniqueId = stereotypeToDelete.GetUniqueId(session, currentContext);
            if (uniqueIdSettings != null)
            {
                //// Remove unique id settings
                uniqueIdSettings.Remove();
            }

            if (uniqueId != null)
            {
                //// Remove unique id
                uniqueId.Remove();
            }

            // This must stay with the recursion: dropping the item from the shared list is what
            // lets the caller's while loop move on to the next child.
            subStereotypes.Remove(stereotypeToDelete);
            stereotypeToDelete.Remove();
        }

        /// <summary>
        /// Counts references from elements, profile stereotypes, documents, patterns, document
        /// templates and stereotype behaviours. One row in any of these tables counts as a
        /// dependency. Each criteria loads the full list only to take its count.
        /// </summary>
        private bool HasDependencies(RiaSession session, IStereoType stereotype)
        {
            ICriteria elementCriteria = session.GetNHibernateSession().CreateCriteria<IElement>().Add(Restrictions.Eq("StereoType", stereotype));
            ICriteria profileStereoTypeCriteria = session.GetNHibernateSession().CreateCriteria<ProfileStereoType>().Add(Restrictions.Eq("StereoType", stereotype));
            ICriteria documentCriteria = session.GetNHibernateSession().CreateCriteria<Document>().Add(Restrictions.Eq("ContextStereoType", stereotype));
            ICriteria patternCriteria = session.GetNHibernateSession().CreateCriteria<Pattern>().Add(Restrictions.Eq("ContextStereoType", stereotype));
            ICriteria documentTemplateCriteria = session.GetNHibernateSession().CreateCriteria<DocumentTemplate>().Add(Restrictions.Eq("ContextStereoType", stereotype));
            ICriteria stereotypeBehaviourCriteria = session.GetNHibernateSession().CreateCriteria<StereoTypeBehaviour>().Add(Restrictions.Eq("StereoType", stereotype));

            int num = elementCriteria.List().Count +
                profileStereoTypeCriteria.List().Count +
                documentCriteria.List().Count +
                patternCriteria.List().Count +
                documentTemplateCriteria.List().Count +
                stereotypeBehaviourCriteria.List().Count;

            return num > 0;
        }

        /// <summary>
        /// Saves the settings of the workspace definition for the current session's user.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Context entity, not used.</param>
        /// <param name="inputViewDatas">View datas containing all workspace definitions.</param>
        /// <param name="filter">Filter, not used.</param>
        /// <returns>Null.</returns>
        public ViewData SaveWorkspacePaneSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Gets the view data required for initilaising a view to the given session's current user.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Context entity, not used.</param>
        /// <param name="inputViewDatas">Input view datas, not used.</param>
        /// <param name="filter">Filter, not used.</param>
        /// <returns>Null</returns>
        public ViewData InitWorkspacePaneContentView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the default form id based on the provided arguments.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="inputViewDatas">Element or StereoType view data required for queriying form based on its stereotype.</param>
        /// <param name="filter">Filter, not used.</param>
        /// <returns>ElementViewData containing the id of the default form.</returns>
        public ViewData GetDefaultFormId(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both view datas are optional, but one must be given: with neither, elementViewData
            // is null and the stereotype lookup throws.
            ElementViewData elementViewData = inputViewDatas.OfType<ElementViewData>().FirstOrDefault();
            StereoTypeViewData stereoTypeViewData = inputViewDatas.OfType<StereoTypeViewData>().FirstOrDefault();

            IElement entity = contextEntity.CastToIElement();
            if (entity == null)
                throw new ArgumentNullException("contextEntity");

            IElement contextOrganizationOrProject = entity.GetElementContext(session);

            IStereoType entityStereotype;
            // A stereotype named by the client wins over the element's own stereotype id. A name
            // is resolved in the context first, then globally.
            if (stereoTypeViewData != null)
            {
                entityStereotype = IStereoTypeExtension.GetContextOrGlobalStereoType(session, stereoTypeViewData.Name, contextOrganizationOrProject);
            }
            else
            {
                entityStereotype = session.QueryEntity<IStereoType>(elementViewData.StereoTypeId);
            }

            if (entityStereotype == null)
                return null;

            Form formToUse = entityStereotype.GetDefaultForm(session, contextOrganizationOrProject);
            // A form that is found but not flagged IsDefault is treated the same as no form.
            if (formToUse == null || formToUse.IsDefault == false)
                return null;

            var result = new ElementViewData();
            result.EntityId = EntityService.GetEntityId(session, formToUse);

            return result;
        }

        /// <summary>
        /// Retrieves the default query id based on the provided arguments.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="inputViewDatas">Element or StereoType view data required for queriying form based on its stereotype.</param>
        /// <param name="filter">Filter, not used.</param>
        /// <returns>ElementViewData containing the id of the default form.</returns>
        public ViewData GetDefaultQueryFormId(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            QueryInstance entity = contextEntity as QueryInstance;
            if (entity == null)
                throw new ArgumentNullException("contextEntity must be QueryInstance");

            // Returns the first form flagged default, in the collection's order.
            Form formToUse = entity.Forms.FirstOrDefault(f => f.IsDefault);
            if (formToUse == null)
                return null;

            var result = new ElementViewData();
            result.EntityId = EntityService.GetEntityId(session, formToUse);

            return result;
        }

        /// <summary>
        /// Retrieves the context the session's user last worked in: the project whose project user
        /// holds the latest element access, among the projects the user can open.
        /// </summary>
        /// <param name="session">The Ria session.</param>
        /// <param name="contextEntity">Context entity, not used.</param>
        /// <param name="inputViewDatas">Input view datas, not used.</param>
        /// <param name="filter">Filter, not used.</param>
        /// <returns>ElementViewData containing the id of the project; null if no access is recorded.</returns>
        public ViewData GetLastOpenedContextId(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DatabaseUser currentUser = session.GetDatabaseUser();

            ProjectUser lastProjectUser = currentUser.GetProjectUsers()
                .Where(pu => pu.ElementAccessHistory != null && pu.ElementAccessHistory.ElementAccesses.Any())
                .Where(pu => currentUser.IsAdministrator || currentUser.CanOpenProject(pu.Project))
                .OrderByDescending(pu => pu.ElementAccessHistory.ElementAccesses.Max(ea => ea.AccessDateTime))
                .FirstOrDefault();
            if (lastProjectUser == null)
                return null;

            var result = new ElementViewData();
            result.EntityId = EntityService.GetEntityId(session, lastProjectUser.Project);

            return result;
        }

        /// <summary>
        /// Queries the configure formula property type dialog.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public ViewData QueryConfigureFormulaPropertyTypeDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null)
                throw new ArgumentNullException("inputViewDatas");

            StereoTypePropertyTypeViewData propertyTypeViewData = inputViewDatas.FirstOrDefault() as StereoTypePropertyTypeViewData;
            if (propertyTypeViewData == null)
                throw new Exception("inputViewData must be of type StereoTypePropertyTypeViewData.");

            var returnViewData = new ConfigureFormulaPropertyTypeDialogData();
            returnViewData.PropertyTypeType = propertyTypeViewData.Type;
            returnViewData.AvailableFormulaPropertyTypes = new List<string>();
            IFormulaPropertyType formulaPropType;
            // Names the factory cannot resolve are skipped without error. The list keeps the
            // factory's order, which decides the fallback choice below.
            foreach (string curFormulaPropTypeFullName in FormulaPropertyTypeFactory.AvailablePropertyTypeFullNames)
            {
                if (FormulaPropertyTypeFactory.TryGetFormulaPropertyType(curFormulaPropTypeFullName, out formulaPropType) == true)
                {
                    if (formulaPropType.SupportsPropertyTypeType(propertyTypeViewData.Type))
                    {
                        returnViewData.AvailableFormulaPropertyTypes.Add(curFormulaPropTypeFullName);
                    }
                }
            }

            returnViewData.SelectedFormulaPropertyType = propertyTypeViewData.FormulaPropertyTypeFullTypeName;
            returnViewData.FormulaConfiguration = propertyTypeViewData.FormulaConfiguration;

            // Set the selected formula to the first available that supports the selected type.
            if (String.IsNullOrWhiteSpace(returnViewData.SelectedFormulaPropertyType) && returnViewData.AvailableFormulaPropertyTypes.Any())
            {
                returnViewData.SelectedFormulaPropertyType = returnViewData.AvailableFormulaPropertyTypes.First();
            }

            // Query the form configuration for the selected formula.
            if (!String.IsNullOrWhiteSpace(returnViewData.SelectedFormulaPropertyType))
            {
                returnViewData.FormulaConfigurationContent = FormulaPropertyService.QueryFormulaConfiguration(session, session.GetContext(), returnViewData.SelectedFormulaPropertyType, returnViewData.FormulaConfiguration);
            }

            return returnViewData;
        }

        public ViewData GetDefaultCreateFormId(RiaSession session, object contextEntity, DefaultFormQueryViewData inputViewData, IEnumerable<Filter> filter)
        {
            return InternalGetDefaultFormId(session, contextEntity, inputViewData, true);
        }

        public ViewData GetDefaultEditFormId(RiaSession session, object contextEntity, DefaultFormQueryViewData inputViewData, IEnumerable<Filter> filter)
        {
            return InternalGetDefaultFormId(session, contextEntity, inputViewData, false);
        }

        public ViewData InternalGetDefaultFormId(RiaSession session, object contextEntity, DefaultFormQueryViewData defaultFormQueryData, bool queryFormForCreate)
        {
            IElement entity;
            // A context that cannot be cast to IElement throws with the argument name, the same as
            // a null one.
            if (!contextEntity.TryCastToIElement(out entity))
                throw new ArgumentNullException("contextEntity");

            if (defaultFormQueryData == null)
                throw new ArgumentNullException("defaultFormQueryData");

            IElement contextOrganizationOrProject = entity.GetElementContext(session);
            // Unlike GetDefaultFormId, a missing project or organization context is an error here
            // and not a silent global lookup.
            if (contextOrganizationOrProject == null)
                throw new Exception("Context project or organization could not be found.");

            IStereoType entityStereotype = GetStereoTypeForDefaultForm(session, defaultFormQueryData, contextOrganizationOrProject);
            if (entityStereotype == null)
                return null;

            // The create and edit variants differ only in this call. Both still require the form
            // to be flagged IsDefault.
            Form formToUse = queryFormForCreate ?
                entityStereotype.GetDefaultFormForCreate(session, contextOrganizationOrProject) :
                entityStereotype.GetDefaultFormForEdit(session, contextOrganizationOrProject);

            if (formToUse == null || !formToUse.IsDefault)
                return null;

            var result = new ElementViewData();
            result.EntityId = EntityService.GetEntityId(session, formToUse);

            return result;
        }

        private static IStereoType GetStereoTypeForDefaultForm(RiaSession session, DefaultFormQueryViewData defaultFormQueryData, IElement contextProjectOrOrganization)
        {
            // The id takes priority over the name. When both are set, the name is ignored, and
            // when neither is set the result is null.
            if (defaultFormQueryData.StereoTypeId != null)
            {
                return session.QueryEntity<IStereoType>(defaultFormQueryData.StereoTypeId);
            }

            if (!String.IsNullOrWhiteSpace(defaultFormQueryData.StereoTypeName))
            {
                return IStereoTypeExtension.GetContextOrGlobalStereoType(session, defaultFormQueryData.StereoTypeName, contextProjectOrOrganization);
            }

            return null;
        }

        #endregion
    }
}
