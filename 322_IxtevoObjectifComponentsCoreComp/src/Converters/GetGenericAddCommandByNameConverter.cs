/*
 * Builds the list of add commands shown by a BacklogExpanderControl from a multi-binding. The
 * first value is the control, and each later value is either a command name or a list of commands.
 * Each name is resolved against the control's ViewModel, first among its generic commands and then
 * in its Commands dictionary. It is swapped for a create-with-form command when the workspace menu
 * has a default create form for it. The form ids of swapped commands are collected in one list, so
 * dynamic commands that open the same form are skipped. Convert also sets IsAddButtonVisible on
 * the control as a side effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class GetGenericAddCommandByNameConverter : IMultiValueConverter
  {
    public static GetGenericAddCommandByNameConverter Instance =
        new GetGenericAddCommandByNameConverter();

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // At least two values are needed: the control at index 0 and at least one name or list after
      // it.
      if (!values.Any() || values.Count() < 2)
      {
        return DependencyProperty.UnsetValue;
      }

      BacklogExpanderControl backlogExpanderControl = values[0] as BacklogExpanderControl;
      if (backlogExpanderControl == null)
      {
        return DependencyProperty.UnsetValue;
      }


      // A DataContext that is not a ViewModel leaves this null, and no value is produced.
      ViewModel actualViewModel = backlogExpanderControl.DataContext as ViewModel;
      if (actualViewModel == null)
      {
        return DependencyProperty.UnsetValue;
      }

      Dictionary<string, IViewModelCommand> availableCommands = actualViewModel.Commands;

      IEnumerable<IViewModelCommand> availableGenericCommands = actualViewModel.GenericCommands.ToList();

      if (availableGenericCommands == null && availableCommands == null)
      {
        return DependencyProperty.UnsetValue;
      }

      List<IViewModelCommand> genericCommands = new List<IViewModelCommand>();
      // Values are handled in binding order, and this list only holds form ids from names already
      // handled. A command list placed before a name is therefore not filtered by that name's
      // form.
      List<string> listOfFormIds = new List<string>();
      for (int i = 1; i < values.Length; i++)
      {
        if (values[i] is string)
        {
          string commandName = (string)values[i];
          IViewModelCommand addCommand = GetAddCommandByName(commandName, actualViewModel, availableCommands, availableGenericCommands, listOfFormIds);
          // Commands that cannot execute against this ViewModel are dropped, so a matching name
          // alone does not guarantee an entry.
          if (addCommand != null && addCommand.CanExecute(actualViewModel))
          {
            genericCommands.Add(addCommand);
          }
        }
        else
        {
          IEnumerable commandsList = values[i] as IEnumerable;
          if (commandsList != null)
          {
            foreach (object viewModelCommand in commandsList)
            {
              DynamicViewModelCommand dynamicViewModelCommand = viewModelCommand as DynamicViewModelCommand;
              // From a list, only DynamicViewModelCommand items are taken, and only when their Id
              // is not a form already reached through a named add command. All other items are
              // ignored.
              if (dynamicViewModelCommand != null && !listOfFormIds.Contains(dynamicViewModelCommand.Id))
              {
                IViewModelCommand command = viewModelCommand as IViewModelCommand;
                if (command != null)
                {
                  genericCommands.Add(command);
                }
              }
            }
          }
        }
      }

      // The button is shown only when at least one command survived the filtering above.
      backlogExpanderControl.IsAddButtonVisible = genericCommands.Any();
      return genericCommands;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Resolves one name, which may carry a form stereotype after a pipe. For example, "Add|Bug"
    /// gives the command name "Add" and the stereotype "Bug". A name with no pipe, or with two or
    /// more pipes, is used whole with an empty stereotype.
    /// </summary>
    private IViewModelCommand GetAddCommandByName(string commandName, ViewModel contextViewModel, Dictionary<string, IViewModelCommand> availableCommands,
      IEnumerable<IViewModelCommand> availableGenericCommands, List<string> listOfFormIds)
    {
      string formStereotype = string.Empty;
      IViewModelCommand actionCommand = null;

      if (commandName == null)
      {
        return null;
      }

      string[] remainderCommandName = commandName.Split('|');

      if (remainderCommandName.Length == 2)
      {
        commandName = remainderCommandName[0];
        formStereotype = string.IsNullOrWhiteSpace(remainderCommandName[1]) ? string.Empty : remainderCommandName[1];
      }

      // A generic command wins over an entry of the same name in Commands; the name comparison is
      // case-sensitive.
      actionCommand = availableGenericCommands.FirstOrDefault(viewModelCommand => viewModelCommand.Name.Equals(commandName));

      if (actionCommand == null)
      {
        availableCommands.TryGetValue(commandName, out actionCommand);
      }

      if (actionCommand == null)
      {
        return null;
      }

      // A generic command supplies its own DevianceContextEntityId as the context for finding the
      // default form; any other command uses the ViewModel's EntityId.
      EntityId contextEntityId = actionCommand is IGenericViewModelCommand ? ((IGenericViewModelCommand)actionCommand).DevianceContextEntityId : contextViewModel.EntityId;
      IViewModelCommand formCreationCommand = GetCreateFormCommand(contextViewModel, contextEntityId, formStereotype, actionCommand.GetType().FullName, listOfFormIds);
      // When no create-form command could be built, the plain command found by name is returned.
      return formCreationCommand ?? actionCommand;
    }

    /// <summary>
    /// Returns a create-with-form command, or null, and records the form's id in listOfFormIds on
    /// success. Four things are required: the workspace menu reports a default create form for the
    /// context and stereotype, a cached stereotype ViewModel exists, it has a string
    /// StereoTypeHierarchy property, and a registered configurable dynamic command extension yields
    /// a DynamicProceedToNextViewCmd.
    /// </summary>
    private static IViewModelCommand GetCreateFormCommand(ViewModel contextViewModel, EntityId contextEntityId, string formStereoType, string localization, List<string> listOfFormIds)
    {
      EntityId entityId = ApplicationService.WorkspaceMenu.GetDefaultCreateForm(contextEntityId, formStereoType);
      if (entityId == null) { return null; }
      ViewModel viewModel = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(formStereoType);
      if (viewModel == null) { return null; }

      // The property is found by reflection on the runtime type; a missing property, or one that
      // is not of type string, gives null here.
      System.Reflection.PropertyInfo hierarchyPropertyInfo = viewModel.GetType().GetProperty("StereoTypeHierarchy", typeof(string));

      if (hierarchyPropertyInfo == null)
      {
        return null;
      }

      string artifactAndConfiguration = hierarchyPropertyInfo.GetValue(viewModel, null) as string;

      if (artifactAndConfiguration == null)
      {
        return null;
      }

      foreach (var command in DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions().OfType<IGenericDynamicCreateWithFormConfigurableCommand>().ToList())
      {
        IGenericDynamicCreateWithFormCommand dynamicCreateWithFormConfigurableCommand = command as IGenericDynamicCreateWithFormCommand;
        // An extension that is not an IGenericDynamicCreateWithFormCommand is tried for any form.
        // One that is must match the form kind: its IsCreateArtifact must equal whether the
        // hierarchy ends with "|Artifact". For example, "X|Artifact" pairs only with extensions
        // whose IsCreateArtifact is true.
        if (dynamicCreateWithFormConfigurableCommand == null || (dynamicCreateWithFormConfigurableCommand.IsCreateArtifact == artifactAndConfiguration.EndsWith("|Artifact")))
        {
          // The first extension whose default command is a DynamicProceedToNextViewCmd wins, so
          // extension order decides which command is used. The action command's full type name is
          // passed on as localization.
          DynamicProceedToNextViewCmd createCommand = command.GetDefaultCommand(contextViewModel, contextViewModel.EntityId, entityId, localization) as DynamicProceedToNextViewCmd;
          if (createCommand != null)
          {
            listOfFormIds.Add(entityId.Id);
            return createCommand;
          }
        }
      }
      return null;

    }
  }
}
