namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  using EntityComponent.EntityEnums;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// Service providing backstage initializing.
  /// </summary>
  public interface IBackstageService
  {
    /// <summary>
    /// Activate project menu - setting correct command menu, active backstage menu and workspace menu.
    /// </summary>
    /// <param name="entityId"></param>
    /// <param name="ownerEntityId"></param>
    /// <param name="projectKind"></param>
    /// <param name="projectStereoTypeHierarchy"></param>
    void InitProjectMenu(EntityId entityId, EntityId ownerEntityId, ProjectKind projectKind, string projectStereoTypeHierarchy);

    /// <summary>
    /// Get the organization menu for the specified <paramref name="entityId"/>.
    /// </summary>
    /// <param name="ownerEntityId"></param>
    /// <param name="entityId">
    /// The Id of the Organization for which the backstage menu shall be displayed.
    /// </param>
    /// <param name="organizationKind"></param>
    /// <returns>
    ///  Returns the menu for the the Organization with the specified <paramref name="entityId"/>.
    /// </returns>
    void InitOrganizationMenu(EntityId entityId, EntityId ownerEntityId, OrganizationKind organizationKind);

    /// <summary>
    /// Get the system menu for the specified <paramref name="entityId"/>.
    /// </summary>
    /// <param name="ownerEntityId"></param>
    /// <param name="entityId">
    /// The Id of the System for which the backstage menu shall be displayed.
    /// </param>
    void InitSystemMenu(EntityId entityId, EntityId ownerEntityId);

    /// <summary>
    /// Activate create menu - setting correct command menu, active backstage menu and workspace menu.
    /// </summary>
    void ActivateCreateMenu();

    /// <summary>
    /// Disposes all backstage menus in the backstage Service
    /// </summary>
    void DisposeMenusForContext();

    /// <summary>
    /// Loads User Board
    /// </summary>
    void LoadUserBoard();

    /// <summary>
    /// Loads Last Or Selected Context
    /// </summary>
    void LoadLastOrSelectedContext();
  }
}
