/*
 * Holds a property, live or revision, for use by a client. The constructors copy the id and type,
 * and keep the raw property-type, parent and reference objects. Scalar values are not copied; they
 * are read from the wrapped instance each time they are asked for. The Get methods take a
 * QueryPropertiesService and turn the raw objects into wrapper objects through the providers,
 * using the service's session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class PropertyObject : EntityObjectBase
  {
    /// <summary>
    /// These fields are untyped so that each one can serve both constructors. They are only turned
    /// into wrapper objects when a Get method is called.
    /// </summary>
    private object propertyTypeInstance;
    private object parent;
    private object valueAsReference;

    public PropertyObject(RiaSession session, IProperty entity)
      : base(session, entity)
    {
      var propertyType = entity.PropertyType;

      Id = entity.Id;
      Type = propertyType.Type;
      propertyTypeInstance = propertyType;
      parent = entity.Parent;

      // Only element-reference properties record the referenced value. For every other type,
      // valueAsReference stays null.
      if (Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
      {
        return;
      }

      valueAsReference = entity.ValueAsReference;
    }

    public PropertyObject(RiaSession session, IPropertyRevision revision)
      : base(session, revision)
    {
      var propertyType = revision.PropertyType;

      // For revisions, the exposed Id is read from IPropertyId.
      Id = revision.IPropertyId;
      Type = propertyType.Type;
      propertyTypeInstance = propertyType;
      parent = revision.Parent;

      if (Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
      {
        return;
      }

      valueAsReference = revision.ValueAsReference;
    }

    public long Id { get; private set; }

    public PropertyTypeType Type { get; private set; }

    /// <summary>
    /// Each value getter reads through to Instance every time, so values are not cached. It picks
    /// the revision or live interface by IsRevision.
    /// </summary>
    public virtual string ValueAsString => IsRevision ? (Instance as IPropertyRevision).ValueAsString : (Instance as IProperty).ValueAsString;

    public virtual bool? ValueAsBool => IsRevision ? (Instance as IPropertyRevision).ValueAsBool : (Instance as IProperty).ValueAsBool;

    public virtual long? ValueAsLong => IsRevision ? (Instance as IPropertyRevision).ValueAsLong : (Instance as IProperty).ValueAsLong;

    public virtual double? ValueAsDouble => IsRevision ? (Instance as IPropertyRevision).ValueAsDouble : (Instance as IProperty).ValueAsDouble;

    public virtual System.DateTime? ValueAsDateTime => IsRevision ? (Instance as IPropertyRevision).ValueAsDateTime : (Instance as IProperty).ValueAsDateTime;

    public virtual EnumPropertyTypeValueObject GetValueAsEnumValue(QueryPropertiesService service)
    {
      object valueAsEnumValue = null;

      // The revision branch needs both the flag and a matching type. Otherwise the live IProperty
      // is tried. If neither matches, the value stays null and the method returns null.
      if (IsRevision && Instance is IPropertyRevision iPropertyRevision)
      {
        valueAsEnumValue = iPropertyRevision.ValueAsEnumValue;
      }
      else if (Instance is IProperty iProperty)
      {
        valueAsEnumValue = iProperty.ValueAsEnumValue;
      }

      return valueAsEnumValue == null ? null : EntityObjectProvider.GetEnumPropertyTypeValue(service.Session, valueAsEnumValue);
    }

    public PropertyTypeObject GetPropertyType(QueryPropertiesService service)
    {
      return EntityObjectProvider.GetPropertyType(service.Session, propertyTypeInstance);
    }

    public ElementObjectBase GetParent(QueryPropertiesService service)
    {
      // A null parent returns null without calling the provider.
      return parent == null ? null : EntityObjectProvider.GetElement(service, parent);
    }

    public ElementObjectBase GetValueAsReference(QueryPropertiesService service)
    {
      return ElementObjectProvider.GetElement(service, valueAsReference);
    }
  }
}
