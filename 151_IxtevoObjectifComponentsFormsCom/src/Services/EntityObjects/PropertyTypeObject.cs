/*
 * Holds a property type, live or revision, copying its id, type and large-text format at
 * construction. It also keeps the raw accepted stereotype, parent and default value. The methods
 * resolve these raw objects later. The default value goes through the entity or revision extension
 * for the stored type. The stereotypes become StereoTypeObject wrappers through
 * EntityObjectProvider, using the service's session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;
using IPropertyTypeRevisionExtension = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IPropertyTypeRevisionExtension;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class PropertyTypeObject : EntityObjectBase
  {
    public PropertyTypeObject(RiaSession session, IPropertyType entity)
      : base(session, entity)
    {
      Id = entity.Id;
      Type = entity.Type;
      LargeTextFormat = entity.LargeTextFormat;
      AcceptedStereoType = entity.AcceptedStereoType;
      Parent = entity.Parent;
      DefaultValue = entity.DefaultValue;
    }

    public PropertyTypeObject(RiaSession session, IPropertyTypeRevision revision)
      : base(session, revision)
    {
      // For revisions, the id comes from IPropertyTypeId.
      Id = revision.IPropertyTypeId;
      Type = revision.Type;
      LargeTextFormat = revision.LargeTextFormat;
      AcceptedStereoType = revision.AcceptedStereoType;
      Parent = revision.Parent;
      DefaultValue = revision.DefaultValue;
    }

    public long Id { get; private set; }

    public PropertyTypeType Type { get; private set; }

    /// <summary>
    /// This is untyped because it holds either an IStereoType or an IStereoTypeRevision, depending
    /// on which constructor was used; GetParent casts it to match.
    /// </summary>
    public object Parent { get; private set; }

    public object AcceptedStereoType { get; private set; }

    public object DefaultValue { get; private set; }

    public LargeTextFormat LargeTextFormat { get; private set; }

    public object GetPropertyTypeDefaultValue()
    {
      // IsRevision chooses both the extension class and the cast of DefaultValue. A stored value
      // of the other kind becomes null through the as cast.
      return IsRevision
        ? IPropertyTypeRevisionExtension.GetPropertyTypeDefaultValue(Type, DefaultValue as IPropertyRevision)
        : IPropertyTypeExtension.GetPropertyTypeDefaultValue(Type, DefaultValue as IProperty);
    }

    public StereoTypeObject GetParent(QueryPropertiesService service)
    {
      return IsRevision
        ? EntityObjectProvider.GetStereoType(service.Session, Parent as IStereoTypeRevision)
        : EntityObjectProvider.GetStereoType(service.Session, Parent as IStereoType);
    }

    public StereoTypeObject GetAcceptedStereoType(QueryPropertiesService service)
    {
      // When no accepted stereotype is stored, the method returns null before calling the
      // provider.
      if (AcceptedStereoType == null)
      {
        return null;
      }

      return IsRevision
        ? EntityObjectProvider.GetStereoType(service.Session, AcceptedStereoType as IStereoTypeRevision)
        : EntityObjectProvider.GetStereoType(service.Session, AcceptedStereoType as IStereoType);
    }
  }
}
