/*
 * Chooses the dialog editor template for a user property from the property's type and looks it up
 * by key in the application resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Selectors
{
  public class DialogUserPropertiesTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is DialogUserPropertyTypeViewModel objArgument)
      {
          // Boolean, enum and element reference types have their own templates, and every other
          // type falls back to the string template.
          var templateKey = objArgument.Type switch
          {
              EntityComponent.EntityEnums.PropertyTypeType.PTT_BOOLEANPROPERTY => "DialogBooleanPropertyTemplate",
              EntityComponent.EntityEnums.PropertyTypeType.PTT_ENUMPROPERTY => "DialogEnumPropertyTemplate",
              EntityComponent.EntityEnums.PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY => "DialogReferencePropertyTemplate",
              _ => "DialogStringPropertyTemplate",
          };


          // A missing key yields null, which passes through the cast, while a resource that is not
          // a DataTemplate throws here.
          return (DataTemplate)Application.Current.TryFindResource(templateKey);
      }
      // Items of any other type get no template.
      return null;
    }
  }
}
