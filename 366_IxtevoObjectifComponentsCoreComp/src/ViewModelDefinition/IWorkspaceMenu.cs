using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// View model for workspace menu e.g. for project, organization or system.
  /// </summary>
  public interface IWorkspaceMenu
  {
    /// <summary>
    /// Id for searching the workspace menu in order to synchronize the active workspace and menu.
    /// </summary>
    long InstanceId { get; }

    /// <summary>
    /// Removes the specified organization from the open organizations
    /// </summary>
    /// <param name="organization">
    /// The <see cref="ViewModel"/> for the Organization that shall be removed from the cache.
    /// </param>
    void RemoveActiveOrganization(ViewModel organization);

    /// <summary>
    /// Removes the specified project from the open projects
    /// </summary>
    /// <param name="project">
    /// The <see cref="ViewModel"/> for the Project that shall be removed from the cache.
    /// </param>
    void RemoveActiveProject(ViewModel project);

    /// <summary>
    /// Get the default form for a specified entity.
    /// </summary>
    /// <param name="entityOrDevianceEntityId">Specifies the entity id identifying the entity.</param>
    /// <returns>Returns the default form for the specified entity.</returns>
    EntityId GetDefaultForm(EntityId entityOrDevianceEntityId);

    /// <summary>
    /// Get the default edit form for a specified entity.
    /// </summary>
    /// <param name="entityOrDevianceEntityId">Specifies the entity id identifying the entity.</param>
    /// <returns>Returns the default form for the specified entity.</returns>
    EntityId GetDefaultEditForm(EntityId entityOrDevianceEntityId);

    /// <summary>
    /// Get the default create form for a specified entity.
    /// </summary>
    /// <param name="entityOrDevianceEntityId">Specifies the entity id identifying the entity.</param>
    /// <returns>Returns the default create form for the specified entity.</returns>
    EntityId GetDefaultCreateForm(EntityId entityOrDevianceEntityId);

    /// <summary>
    /// Get the default form for a stereotype in an context
    /// </summary>
    /// <param name="contextEntityId">Specifies the context where to search for the form.</param>
    /// <param name="stereoTypeName">The name of the stereotype to search the form</param>
    /// <returns>Returns the entity id of the default form or empty entity id, if not exists.</returns>
    EntityId GetDefaultForm(EntityId contextEntityId, string stereoTypeName);

    /// <summary>
    /// Get the default create form for a stereotype in an context
    /// </summary>
    /// <param name="contextEntityId">Specifies the context where to search for the form.</param>
    /// <param name="stereoTypeName">The name of the stereotype to search the form</param>
    /// <returns>Returns the entity id of the default create form or empty entity id, if not exists.</returns>
    EntityId GetDefaultCreateForm(EntityId contextEntityId, string stereoTypeName);

    /// <summary>
    /// Get the default edit form for a stereotype in an context
    /// </summary>
    /// <param name="contextEntityId">Specifies the context where to search for the form.</param>
    /// <param name="stereoTypeName">The name of the stereotype to search the form</param>
    /// <returns>Returns the entity id of the default edit form or empty entity id, if not exists.</returns>
    EntityId GetDefaultEditForm(EntityId contextEntityId, string stereoTypeName);

    /// <summary>
    /// Gets the default form for a stereotype in a specific context
    /// </summary>
    /// <param name="stereoTypeName">the name of stereotype to get the default form for</param>
    /// <param name="contextId">the context instance id there the form is referenced</param>
    /// <param name="defaultFormName">the name of the default form if available, otherwise string.Empty</param>
    /// <param name="formContextStereoTypeId">the stereo type id where the form is referenced</param>
    /// <returns>Returns the entity id of the default form or empty entity id, if not exists.</returns>
    EntityId GetDefaultFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId);

    /// <summary>
    /// Gets the default create form for a stereotype in a specific context
    /// </summary>
    /// <param name="stereoTypeName">the name of stereotype to get the default form for</param>
    /// <param name="contextId">the context instance id there the form is referenced</param>
    /// <param name="defaultFormName">the name of the default form if available, otherwise string.Empty</param>
    /// <param name="formContextStereoTypeId">the stereo type id where the form is referenced</param>
    /// <returns>Returns the entity id of the default create form or empty entity id, if not exists.</returns>
    EntityId GetDefaultCreateFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId);

    /// <summary>
    /// Gets the default edit form for a stereotype in a specific context
    /// </summary>
    /// <param name="stereoTypeName">the name of stereotype to get the default form for</param>
    /// <param name="contextId">the context instance id there the form is referenced</param>
    /// <param name="defaultFormName">the name of the default form if available, otherwise string.Empty</param>
    /// <param name="formContextStereoTypeId">the stereo type id where the form is referenced</param>
    /// <returns>Returns the entity id of the default edit form or empty entity id, if not exists.</returns>
    EntityId GetDefaultEditFormInContext(string stereoTypeName, long contextId, out string defaultFormName, out EntityId formContextStereoTypeId);

    /// <summary>
    /// Get the default query form for a specified entity.
    /// </summary>
    /// <param name="entityOrDevianceEntityId">Specifies the entity id identifying the entity.</param>
    /// <returns>Returns the default query form for the specified entity.</returns>
    EntityId GetDefaultQueryForm(EntityId entityOrDevianceEntityId);

    /// <summary>
    /// Gets stereo type in cache.
    /// </summary>
    /// <param name="stereotypeId">stereo type to get.</param>
    /// <returns>Name of stereo type</returns>
    string GetStereotypeNameFromCache(string stereotypeId);

    /// <summary>
    /// Returns the stereotype hierarchy string for a stereotype id, read from the stereotype cache
    /// only.
    /// </summary>
    string GetStereoTypeHierarchyFromCache(string stereotypeId);

    /// <summary>
    /// Same as GetStereoTypeHierarchyFromCache, but looked up by stereotype name instead of id.
    /// </summary>
    string GetStereoTypeHierarchyByNameFromCache(string stereotypeName);

    /// <summary>
    /// Custom color of the stereotype mapped to the given objectif type; null when no custom color
    /// is set.
    /// </summary>
    long? GetStereotypeCustomColorByObjectifTypeFromCache(string objectifType);

    /// <summary>
    /// Custom color of the stereotype with the given id; null when no custom color is set.
    /// </summary>
    long? GetStereotypeCustomColorByStereoTypeIdFromCache(string stereoTypeId);

    /// <summary>
    /// Stereotype hierarchy for an entity type, keyed by the type's full name.
    /// </summary>
    string GetStereoTypeHierarchyByObjectifTypeFromCache(string entityTypeFullName);

    /// <summary>
    /// Hierarchical id of the stereotype with the given id, as held in the cache.
    /// </summary>
    string GetStereoTypeHierarchicalIdFormCache(string stereotypeId);

    /// <summary>
    /// Hierarchical id of the stereotype looked up by its name.
    /// </summary>
    string GetStereoTypeHierarchicalIdByNameFromCache(string stereotypeName);

    /// <summary>
    /// Objectif type linked to the stereotype with the given id.
    /// </summary>
    string GetStereoTypeObjectifTypeFromCache(string stereotypeId);

    /// <summary>
    /// Access kind the current user has on the stereotype with the given id.
    /// </summary>
    AccessKind GetStereoTypeAccessKindFromCache(string stereotypeId);

    /// <summary>
    /// True if elements of the entity type, or of the given stereotype or one of its sub
    /// stereotypes, may be created.
    /// </summary>
    bool HasAccessToCreateElementOfTypeOrSubStereoType(string entityTypeFullName, string stereoTypeId = null);

    /// <summary>
    /// True if elements of the named context stereotype may be created.
    /// </summary>
    bool HasAccessToCreateElementOfContextStereoType(string stereoTypeName);
    /// <summary>
    /// True if elements of the stereotype with the given id may be created.
    /// </summary>
    bool HasAccessToCreateElementWithStereoTypeId(string stereoTypeId);
        

    /// <summary>
    /// Searches stereotype with the specific id in cache.
    /// </summary>
    /// <param name="stereotypeId">Identifier of requested stereo type</param>
    /// <returns>Requested stereo type.</returns>
    ViewModel GetStereotypeByIdFromCache(string stereotypeId);

    /// <summary>
    /// Gets stereo type.
    /// </summary>
    /// <returns>instance of requested type</returns>
    ViewModel GetStereotypeByNameFromCache(string stereotypeId);

    /// <summary>
    /// Stereotype view model mapped to the given objectif type.
    /// </summary>
    ViewModel GetStereotypeByObjectifTypeFromCache(string objectifType);

    /// <summary>
    /// Direct sub stereotypes of the stereotype with the given id.
    /// </summary>
    IEnumerable<ViewModel> GetSubStereotypesFromCache(string stereotypeId);

    /// <summary>
    /// Return the Stereotype and all super stereotpyes of the given id
    /// </summary>
    /// <param name="stereotypeId">Id of Stereotype</param>
    /// <param name="includeContextStereoType">Flag to say if the context stereoType itself should be included</param>
    /// <param name="breakOnStereoTypeWithObjectifType">Indicates if the result should be filtered to entries with Entities that have stereotypes with ObjectifTypes</param>
    /// <param name="excludeAbstractTypes">Indicates if abstract stereo type should be exluded</param>
    /// <returns>List of found stereotypeViewModels with the given id and all its super stereotypes</returns>
    IList<ICachedStereoTypeViewModel> GetStereoTypeAndSuperStereoTypesFromCache(string stereotypeId, bool includeContextStereoType, bool breakOnStereoTypeWithObjectifType, bool excludeAbstractTypes);

    /// <summary>
    /// All sub stereotypes down the hierarchy; the context stereotype itself is included only when
    /// the flag is set.
    /// </summary>
    IEnumerable<ViewModel> GetSubStereotypesInHierarchyFromCache(string stereotypeId, bool includeContextStereoType);

    /// <summary>
    /// Default icon bytes for a stereotype hierarchy, for items that have no icon of their own.
    /// </summary>
    byte[] GetDefaultIcon(string stereoTypeHierarchy);
    /// <summary>
    /// State view model found by name within the state set of the given stereotype.
    /// </summary>
    ViewModel GetStateByNameFromCache(string stateName, string stereoTypeId);
    /// <summary>
    /// State view model found by id within the state set of the given stereotype.
    /// </summary>
    ViewModel GetStateByIdFromCache(EntityId stateId, string stereoTypeId);

    /// <summary>
    /// Returns all user defined commands from the cache.
    /// </summary>
    IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache();

    /// <summary>
    /// User defined command definitions available for the given entity type ids.
    /// </summary>
    IEnumerable<IUserDefinedViewModelCommand> GetAvailableUserDefinedCommandDefinitionsFromCache(
        IEnumerable<string> entityTypeIds);

    /// <summary>
    /// Returns all user defined commands for a provided collection of entity ids from the cache.
    /// </summary>
    IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache(IEnumerable<EntityId> entityIds);

    /// <summary>
    /// Returns all user defined commands for a provided collection of entity objectif types from the cache.
    /// </summary>
    IEnumerable<IUserDefinedViewModelCommand> GetUserDefinedCommandsFromCache(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds);

    /// <summary>
    /// Gets the hidden function scopes for a specific stereotype
    /// </summary>
    IEnumerable<string> GetHiddenFunctionalScopeCommandNamesFromCache(string stereoTypeId);

    /// <summary>
    /// Gets the hidden stereoTypes for a specific functionalScopeName
    /// </summary>
    IEnumerable<string> GetHiddenFunctionalScopeStereoTypeIdsFromCache(string commandName);

    /// <summary>
    /// Indicates that the workspace menu contains a project activation node.
    /// </summary>
    bool HasActiveProject();

    /// <summary>
    /// Indicates that the workspace menu contains a organizaiton activation node.
    /// </summary>
    bool HasActiveOrganization();

    /// <summary>
    /// Grabs the ID Of the active project in order to provide additional searches e.g. in an External ServiceClient, which isn't context-based.
    /// </summary>
    /// <returns></returns>
    string GetActiveProjectContextId();

    /// <summary>
    /// True when the given context id differs from the context this menu belongs to, so callers can
    /// tell whether a context switch is needed.
    /// </summary>
    bool IsDifferentContext(long contextId);
  }

}
