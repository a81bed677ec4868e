/*
 * Describes a tree query column whose value comes from an ICalculatedQueryProperty. The base
 * constructor gets that property's name and type with the calculated-property kind and the
 * caption. Init then copies the property object, its context type and concrete type name, and its
 * UTC, revision-context and read-only flags onto this object, and the result property name is
 * stored last.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
  public class TreeQueryCalculatedProperty : TreeQueryProperty
  {
    internal string ValueColumnName { get; private set; }

    public Type DeclaringType { get; private set; }

    public ICalculatedQueryProperty CalculatedQueryProperty { get; private set; }

    public string CalculatedQueryPropertyFullTypeName { get; private set; }

    public TreeQueryCalculatedProperty(TreeQueryTable table, ICalculatedQueryProperty calculatedQueryProperty, string resultPropertyName, string columnCaption)
      : base(table, calculatedQueryProperty.PropertyName, columnCaption, ViewAttributeKind.CALCULATED_PROPERTY, calculatedQueryProperty.PropertyType)
    {
      if (calculatedQueryProperty == null) { throw new ArgumentNullException("calculatedQueryProperty"); }

      Init(calculatedQueryProperty);
      ResultPropertyName = resultPropertyName;
    }

    private void Init(ICalculatedQueryProperty calculatedQueryProperty)
    {
      CalculatedQueryProperty = calculatedQueryProperty;
      // GetType returns the runtime class, not the interface, so this names the concrete
      // implementation.
      CalculatedQueryPropertyFullTypeName = calculatedQueryProperty.GetType().FullName;
      DeclaringType = calculatedQueryProperty.ContextType;
      IsUtc = calculatedQueryProperty.IsUtcTime;
      IsRevisionContext = calculatedQueryProperty.IsRevisionContext;
      IsReadOnly = calculatedQueryProperty.IsReadonly;
    }
  }
}
