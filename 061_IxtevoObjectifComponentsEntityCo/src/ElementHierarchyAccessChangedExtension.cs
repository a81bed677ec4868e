using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// Extension class to act on entity persistence events of <see cref="ElementHierarchyAccess"/> type.
  /// </summary>
  public class ElementHierarchyAccessChangedExtension : EntityExtensionBase<ElementHierarchyAccess>
  {
    #region Public Methods

    /// <summary>
    /// Return the extensions execution type
    /// </summary>
    /// <returns>EntityExtensionType.DeleteEntity, SaveEntity and UpdateEntityProperty combined</returns>
    public override EntityExtensionType GetExtensionType()
    {
      // Registers for both persistence and update events, so OnUpdate is called for property
      // changes as well.
      return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
    }

    /// <summary>
    /// Execution method on entity deletion
    /// </summary>
    /// <param name="session">NH session</param>
    /// <param name="entity">persisted entity</param>
    public override void OnDelete(ISession session, ElementHierarchyAccess entity)
    {
      // Any deleted access entry changes hierarchy access, so the whole cache is rebuilt.
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
    }

    /// <summary>
    /// Execution method on entity save
    /// </summary>
    /// <param name="session">NH session</param>
    /// <param name="entity">persisted entity</param>
    public override void OnSave(ISession session, ElementHierarchyAccess entity)
    {
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
    }

    /// <summary>
    /// Refreshes the access cache when the access kind changed
    /// </summary>
    /// <param name="session">NH session</param>
    /// <param name="entity">persisted entity</param>
    /// <param name="propertyName">property value changed</param>
    public override void OnUpdate(ISession session, ElementHierarchyAccess entity, string propertyName)
    {
      // Only a change to the access kind affects the cached rights; other property changes leave
      // the cache as it is.
      if (propertyName != "ElementHierarchyAccessKind")
        return;

      AccessScope.ElementHierarchyAccessScope.RefreshCache();
    }

    #endregion
  }
}
