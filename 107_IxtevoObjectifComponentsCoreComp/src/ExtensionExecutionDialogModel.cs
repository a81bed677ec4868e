/*
 * Backs a dialog that collects parameters for running an extension: a title, an editable
 * description, a list of parameter view models and an optional debugging child. CopyFromViewData
 * fills the description, parameters and debugging view from ExtensionExecutionDialogData, and
 * CopyToViewData writes the same three back; Title is not part of either copy. Setting Description
 * or DebuggingView reruns Validate, which records one error entry per property.
 * SelfAndChildrenAreValid combines this model's state with that of every parameter.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System.Collections.Generic;
  using System.Linq;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System.Collections.ObjectModel;

  [ViewModel(typeof(ExtensionExecutionDialogData))]
  public class ExtensionExecutionDialogModel
    : ValidatingViewModel
  {

    /// <summary>
    /// Zugrundeliegende Ansichtsmodelldaten Collection für die Datenbindung.
    /// </summary>
    private readonly ViewModelCollection<ExtensionExecutionParameterViewModel> _extensionParameters 
      = new ViewModelCollection<ExtensionExecutionParameterViewModel>();

    private string _title;

    /// <summary>
    /// Titel des Dialogs.
    /// </summary>
    public string Title
    {
      get
      {
        return this._title;
      }

      internal set
      {
        if (this._title != value)
        {
          this._title = value;
          this.FirePropertyChanged("Title");
        }
      }
    }

    /// <summary>
    /// Schreibgeschützte Hilfsklasse für das Anbinden einer Ansichtsmodell-Kollektion in die GUI.
    /// </summary>
    public ReadOnlyObservableCollection<ExtensionExecutionParameterViewModel> ExtensionParameters { get; private set; }

    /// <summary>
    /// Erstellt ein neues ExtensionExecutionParameterViewModel Objekt 
    /// </summary>
    /// <param name="localInitialization">Die Initialisierung ist "lokal" und wird nicht vom Server angefragt</param>
    /// <returns>Instanz eines ExtensionExecutionParameterViewModel</returns>
    public ExtensionExecutionParameterViewModel CreateItemInExtensionParameters(bool localInitialization)
    {
      ExtensionExecutionParameterViewModel viewModel;

      // With localInitialization the child is built and initialized in place against this model's
      // EntityId; otherwise ViewModelService.InitViewModel builds it. Either way it is appended to
      // the list that ExtensionParameters wraps.
      if (localInitialization)
      {
        viewModel = new ExtensionExecutionParameterViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<ExtensionExecutionParameterViewModel>(this , 0, null);
      }
      _extensionParameters.Add(this, viewModel);
      return viewModel;
    }




    /// <summary>
    /// Konstruktor.
    /// </summary>
    public ExtensionExecutionDialogModel()
    {
      // ReadOnlyObservableCollection wraps the inner collection rather than copying it, so later
      // adds and removes reach bindings, while bindings themselves cannot modify the list.
      ExtensionParameters = new ReadOnlyObservableCollection<ExtensionExecutionParameterViewModel>(_extensionParameters);

      // Kind-Objekte auf ihren Änderungsstatus hin beobachten
      ObserveChildren<ExtensionExecutionParameterViewModel>(_extensionParameters);
    }

    /// <summary>
    /// Prüft ob das Ansichtsmodell und alle Kind-Ansichsmodelle im gültigen Zustand sind.
    /// </summary>
    public bool SelfAndChildrenAreValid
    {
      get
      {
        // Example: base valid with parameters [valid, invalid] gives false. An empty parameter
        // list counts as valid because All on an empty sequence returns true. This reads
        // base.IsValid, so the override below and its PropagateDialogValidation call are not used
        // here.
        bool isValid = base.IsValid && _extensionParameters.All(m => m.SelfAndChildrenAreValid);
        return isValid;
      }
    }

    /// <summary>
    /// Prüft auf gültigen Zustand.
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Runs on every read of IsValid, before the base state is returned.
        PropagateDialogValidation();
        return base.IsValid;
      }
    }

    /// <summary>
    /// Führt alle Prüfungen der Werte dieses ValidatingViewModels durch.
    /// </summary>
    protected override void Validate()
    {

        
      // Each check passes its error, or null when there is none, to SetValidationError under its
      // own property name; they run in this fixed order.
      ValidateExtensionParameters();
      ValidateTitle();
      ValidateDescription();
      ValidateDebuggingView();
    }





    private void ValidateExtensionParameters()
    {
      string error = null;
      
      
      SetValidationError("ExtensionParameters", error);
    }



    /// <summary>
    /// ExtensionExecutionDialog implementieren: GetChildren.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> list = base.GetChildren();

      list.AddRange(_extensionParameters);
      list.Add(_debuggingView);
      return list;
    }

    /// <summary>
    /// ExtensionExecutionDialog implementieren: AddChild.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // propertyName picks the slot. Parameters are appended, and DebuggingView is stored in the
      // field directly, bypassing the property setter, so no Validate or change event runs. Any
      // other name goes to the base class.
      if (propertyName == "ExtensionParameters")
      {
        _extensionParameters.Add((ExtensionExecutionParameterViewModel)childViewModel);
      }
      else if (propertyName == "DebuggingView")
      {
        _debuggingView = (ExtensionExecutionDebuggingViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      // The parent link is set after the branch, so every child, including those handled by the
      // base class, points back to this model.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// ExtensionExecutionDialog implementieren: CopyFromViewData.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ExtensionExecutionDialogData extensionExecutionDialogData = (ExtensionExecutionDialogData)viewData;
      // Going through the setter means Validate and a change event run when the description
      // differs.
      Description = extensionExecutionDialogData.Description;
      _extensionParameters.CopyFromViewDataCollection(this, extensionExecutionDialogData.ExtensionParameters);
      // A null DebuggingView in the view data clears the child. Otherwise
      // ViewModelFactory.GetOrCreate supplies one, and the property setter links it to this model,
      // validates and notifies.
      DebuggingView = extensionExecutionDialogData.DebuggingView == null ? null : ViewModelFactory.GetOrCreate<ExtensionExecutionDebuggingViewModel>(this, extensionExecutionDialogData.DebuggingView);
    }

    /// <summary>
    /// ExtensionExecutionDialog implementieren: CopyToViewData.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ExtensionExecutionDialogData extensionExecutionDialogData = (ExtensionExecutionDialogData)viewData;
      extensionExecutionDialogData.Description = Description;
      extensionExecutionDialogData.ExtensionParameters = _extensionParameters.GetViewDataCollection<ExtensionExecutionParameterViewData>();
      // A null child stays null in the view data; otherwise the child writes its own view data.
      extensionExecutionDialogData.DebuggingView = DebuggingView == null ? null : DebuggingView.GetViewData<ExtensionExecutionDebuggingViewData>();
    }

    /// <summary>
    /// ExtensionExecutionDialog implementieren: GetObservedEntityIds.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private void ValidateTitle()
    {
      string error = null;
      
      
      SetValidationError("Title", error);
    }
    /// <summary>
    /// Removal goes through the inner collection, and the read-only wrapper forwards the change to
    /// bindings.
    /// </summary>
    public void RemoveItemFromExtensionParameters(ExtensionExecutionParameterViewModel item)
    {
      _extensionParameters.Remove(item);
    }
    #region Description
    private string _description;
    /// <summary>
    /// Der einzugebene Text.
    /// </summary>
    public string Description
    {
      get
      {
        return this._description;
      }

      set
      {
        // Validate runs before the change event, so listeners reacting to "Description" see the
        // updated errors.
        if (this._description != value)
        {
          this._description = value;
          Validate();
          FirePropertyChanged("Description");
        }
      }
    }
    private void ValidateDescription()
    {
      string error = null;
      
      
      SetValidationError("Description", error);
    }
    #endregion
    #region DebuggingView
    private ExtensionExecutionDebuggingViewModel _debuggingView;
    /// <summary>
    /// Zeigt, ob für die auf dieser Konfigurationsseite konfigurierte Extension
    /// ein aktiver Debugging-Prozess bekannt ist.
    /// </summary>
    public ExtensionExecutionDebuggingViewModel DebuggingView
    {
      get
      {
        return this._debuggingView;
      }

      set
      {
        if (this._debuggingView != value)
        {
          _debuggingView = value;
          // Only a non-null child is linked back to this model as its parent.
          if (_debuggingView != null)
          {
            _debuggingView.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("DebuggingView");
        }
      }
    }
    private void ValidateDebuggingView()
    {
      string error = null;
      
      
      SetValidationError("DebuggingView", error);
    }
    #endregion
  }
}
