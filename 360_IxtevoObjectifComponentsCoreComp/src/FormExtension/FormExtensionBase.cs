using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension
{
  /// <summary>
  /// Default implementations that contribute nothing. The factory matches an extension on the first
  /// generic argument of its direct base type, so subclasses must derive from this class directly.
  /// </summary>
  public abstract class FormExtensionBase<TEntityType> : IFormExtension
    where TEntityType : class
  {
    /// <summary>
    /// Null lets the factory go on and ask the next extension registered for the same type.
    /// </summary>
    public virtual object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag)
    {
      return null;
    }

    public virtual IStereoType GetStereoTypeRestriction(RiaSession session, object contextEntity, string contextTag)
    {
      return null;
    }

    /// <summary>
    /// These properties are retreived in every case and they are NOT dynamically requested for specific contexts like Templates/Nodes/Edges
    /// These ARE NOT determined by Extension type name or contextTag
    /// Use them only if there is a must to get them for all
    ///
    /// Property has to be defined here only, if it is required for viewdata of all cases/contextEntities, of this form extension instance.
    /// </summary>
    public virtual IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, object contextEntity, string contextTag)
    {
      // Returns null, so the factory goes on and asks the next extension registered for the same type.
      return null;
    }

    /// <summary>
    /// Same as GetAlwaysRequestedProperties except this returns properties in an edit use case.
    /// </summary>
    public virtual IEnumerable<RequestedProperty> GetAlwaysRequestedPropertiesForEdit(RiaSession session, object contextEntity, string contextTag)
    {
      return null;
    }
    
    public virtual void AfterQueryFormDialog(RiaSession session, object contextEntity, string contextTag, ViewData queryPropertiesViewData)
    {

    }
  }
}
