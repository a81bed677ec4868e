/*
 * Wraps a view-model command as a WPF RoutedUICommand. The constructor registers a CommandBinding
 * on the given element, so routed execute and can-execute requests on that element reach the
 * static handlers. Those handlers resolve the target view model from the command parameter or from
 * the sender's DataContext, then call the wrapped command. The display text is resolved once at
 * construction, from user-defined localizations, a fallback name or application resources. The
 * wrapped command's IsWorking changes are re-raised on this object so that bindings to IsWorking
 * update.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  /// <summary>
  ///   WPF specific implementation of <see cref="IViewModelCommand" />
  /// </summary>
  /// <remarks>
  ///   The commands during binding get converted by
  ///   <see cref="ViewModelCommandConverter" /> to a <see cref="ViewCommand" />
  /// </remarks>
  /// <seealso cref="ViewModelCommandConverter" />
  public class ViewCommand : RoutedUICommand, INotifyPropertyChanged
  {
    private readonly IViewModelCommand _viewModelCommand;
    /// <summary>
    /// Built as the command name followed by "Description"; for example, "Save" becomes
    /// "SaveDescription".
    /// </summary>
    public string DescriptionKey { get; set; }

    /// <summary>
    ///   .ctor
    /// </summary>
    /// <param name="viewModelCommand">The GenericViewModelCommand to be wrapped.</param>
    /// <param name="frameworkElement">The FrameworkElement where the command is executed/used.</param>
    public ViewCommand(IViewModelCommand viewModelCommand, FrameworkElement frameworkElement)
      : base(viewModelCommand.Name, viewModelCommand.Name, typeof (ViewCommand))
    {
      _viewModelCommand = viewModelCommand;
      // The finalizer removes this subscription again.
      _viewModelCommand.PropertyChanged += ViewModelCommandPropertyChanged;

      var binding = new CommandBinding(this, Execute, CanExecute);
      Text = GetCommandText(viewModelCommand);
      DescriptionKey = GetCommandDescriptionKey(viewModelCommand);
      // The binding is added to the element's own CommandBindings, so the handlers run only when
      // this command is routed through that element.
      frameworkElement.CommandBindings.Add(binding);
    }

    /// <summary>
    ///   Gets whether the wrapped command is currently working.
    /// </summary>
    public bool IsWorking { get { return _viewModelCommand.IsWorking; } }

    private void ViewModelCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (PropertyChanged == null)
      {
        return;
      }

      // Only IsWorking is forwarded; changes to any other property of the wrapped command are
      // ignored.
      if (e.PropertyName == "IsWorking")
      {
        PropertyChanged(this, new PropertyChangedEventArgs("IsWorking"));
      }
    }

    #region INotifyPropertyChanged-Schnittstelle

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region destructor

    ~ViewCommand()
    {
      _viewModelCommand.PropertyChanged -= ViewModelCommandPropertyChanged;
    }

    #endregion

    private static string GetCommandDescriptionKey(IViewModelCommand viewModelCommand)
    {
        return string.Format("{0}Description", viewModelCommand.Name);
    }

    private static string GetCommandText(IViewModelCommand viewModelCommand)
    {
      var userDefinedCommand = viewModelCommand as IUserDefinedViewModelCommand;
      if (userDefinedCommand != null)
      {
        return GetUserDefinedCommandText(userDefinedCommand);
      }

      return GetCommandTextFromResources(viewModelCommand);
    }

    private static string GetUserDefinedCommandText(IUserDefinedViewModelCommand userDefinedCommand)
    {
      // The lookup uses the current UI culture's IETF tag, such as "de-DE". A localization counts
      // only if it is not blank; otherwise DisplayNameFallback is used if it is non-empty, and
      // resources are tried last.
      var languageTag = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
      if ((userDefinedCommand.Localizations != null)
        && (userDefinedCommand.Localizations.TryGetValue(languageTag, out string localization))
        && !string.IsNullOrWhiteSpace(localization))
      {
        return localization;
      }

      if (!string.IsNullOrEmpty(userDefinedCommand.DisplayNameFallback))
      {
        return userDefinedCommand.DisplayNameFallback;
      }

      return GetCommandTextFromResources(userDefinedCommand);
    }

    /// <summary>
    /// Resource keys are tried from most to least specific. For a GenericViewModelCommand named
    /// "Save" whose context differs, with entity type 3, the keys are
    /// "Save#DevianceContextLocalization#3", then "Save#DevianceContextLocalization", then "Save".
    /// When the context is equal and an entity is set, "Save#3" is tried before "Save". If no
    /// string resource is found or a lookup throws, the command name itself is returned.
    /// </summary>
    private static string GetCommandTextFromResources(IViewModelCommand viewModelCommand)
    {
      var commandText = viewModelCommand.Name;
      try
      {
        string commandTextFromResource = null;
        if (viewModelCommand is GenericViewModelCommand genericViewModelCommand)
        {
          if (!genericViewModelCommand.IsEqualContext)
          {
            if (genericViewModelCommand.DevianceContextEntityId != null)
            {
              commandTextFromResource =
                Application.Current.TryFindResource(string.Format("{0}#DevianceContextLocalization#{1}",
                  viewModelCommand.Name, genericViewModelCommand.DevianceContextEntityId.EntityTypeId)) as string;
            }

            if (commandTextFromResource == null)
            {
              commandTextFromResource =
                Application.Current.TryFindResource(viewModelCommand.Name + "#DevianceContextLocalization") as string;
            }
          }
          else if (genericViewModelCommand.DevianceContextEntityId != null)
          {
            commandTextFromResource =
              Application.Current.TryFindResource(string.Format("{0}#{1}", viewModelCommand.Name,
                genericViewModelCommand.DevianceContextEntityId.EntityTypeId)) as string;
          }
        }

        if (commandTextFromResource == null)
        {
          commandTextFromResource = Application.Current.TryFindResource(viewModelCommand.Name) as string;
        }

        if (commandTextFromResource != null)
        {
          commandText = commandTextFromResource;
        }
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.AddError(new GeneralError(ex, ex.StackTrace));
      }

      return commandText;
    }    

    private static void Execute(object sender, ExecutedRoutedEventArgs e)
    {
      // Handled is set only if execution did not throw, so a failed attempt leaves the event
      // unhandled.
      e.Handled = TryExecute(sender, e.Source, e.Command, e.Parameter);
    }

    /// <summary>
    /// Before running, the sender is made the focused element of the window that contains the
    /// source. The view model comes from the parameter, or otherwise from the sender's DataContext.
    /// Async commands are started with BeginExecute, and other commands run synchronously. Any
    /// exception, including a failed cast when the command is not a ViewCommand, is reported and
    /// makes the method return false.
    /// </summary>
    public static bool TryExecute(object sender, object source, ICommand command, object parameter)
    {
      try
      {
        Window windowToActivate = null;
        if (source is DependencyObject dependencyObject)
        {
          windowToActivate = Window.GetWindow(dependencyObject);
        }

        if (windowToActivate != null)
        {
          if (sender is IInputElement inputElement)
          {
            FocusManager.SetFocusedElement(windowToActivate, inputElement);
          }
        }

        var viewModel = parameter as ViewModel;
        if (viewModel == null)
        {
          if (sender is FrameworkElement)
          {
            viewModel = ((FrameworkElement)sender).DataContext as ViewModel;
          }
        }

        var command2Execute = (ViewCommand)command;
        if (command2Execute._viewModelCommand is IAsyncViewModelCommand asyncCommand)
        {
          asyncCommand.BeginExecute(viewModel, windowToActivate);
        }
        else
        {
            // Holding the redirection modifier keys sets forceRun for the synchronous execute
            // call.
            bool forceRun = KeyboardExtensions.AreRedirectionKeysPressed(Keyboard.Modifiers);
            command2Execute._viewModelCommand.Execute(viewModel, windowToActivate, forceRun);
        }

        return true;
      }
      catch (Exception ex)
      {
        RiaViewModelService.AddErrorToErrorProvider(ex);
      }

      return false;
    }

    private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = CanExecute(sender, e.Command, e.Parameter);
      // Marking the query handled stops it from routing further up the tree, so this binding's
      // answer is final.
      e.Handled = true;
    }

    /// <summary>
    /// Resolves the view model the same way TryExecute does. It returns false when the command is
    /// null or not a ViewCommand, and also when the check throws, in which case the error is
    /// logged.
    /// </summary>
    public static bool CanExecute(object sender, ICommand command, object parameter)
    {
      try
      {
        var vm = parameter as ViewModel;
        if (vm == null && sender is FrameworkElement)
        {
          vm = ((FrameworkElement)sender).DataContext as ViewModel;
        }

        //dont forget: a command bound to a property can be null at the time of execution!
        return command is ViewCommand c && c._viewModelCommand.CanExecute(vm);
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.LogError(ex.Message, ex);
      }

      return false;
    }    
  }
}
