/*
 * Represents one use-case slice story: a name, a UI selection flag and two child collections, the
 * assigned use-case flows and the use-case slices. Each collection is kept private as a
 * ViewModelCollection and exposed through a read-only observable wrapper built in the constructor,
 * which also registers both with ObserveChildren. CopyFromViewData refreshes the name and both
 * collections, while CopyToViewData writes back the name and the assigned flows. New flows are
 * added through CreateItemInAssignedUseCaseFlows and removed through
 * RemoveItemFromAssignedUseCaseFlows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  /// <summary>
  /// The ModelView for the UseCaseSliceStoryViewData ViewData.
  /// Handles all context related data for the ModelView, 
  /// like the actual UseCaseSliceStoryViewData.
  /// </summary>
  [ViewModel(typeof(UseCaseSliceStoryViewData))]
  public class UseCaseSliceStoryViewModel : ValidatingViewModel
  {
        #region UiIsSelected

    private bool _UiIsSelected;

    public bool UiIsSelected
    {
      get
      {
         return _UiIsSelected;
      }

      // No equality guard and no Validate call: every assignment, even of the same value, stores
      // it and raises a notification, passing false as the second argument of FirePropertyChanged.
      set
      {
         _UiIsSelected = value;
          FirePropertyChanged(nameof(UiIsSelected), false);
      }
    }
    #endregion



    #region Name

    private string _name;

    public string Name
    {
      get
      {
        return _name;
      }

      set
      {
        if (_name != value)
        {
                    string oldValue = _name;

          _name = value;

          Validate();

          FirePropertyChanged(nameof(Name));
        }
      }
    }

    #endregion


    #region AssignedUseCaseFlows


    private readonly ViewModelCollection<UseCaseFlowRshpViewModel> _assignedUseCaseFlows = new ViewModelCollection<UseCaseFlowRshpViewModel>();


    public ReadOnlyObservableCollection<UseCaseFlowRshpViewModel> AssignedUseCaseFlows { get; private set; }

    /// <summary>
    /// With localInitialization the flow is constructed here and initialised with this story's
    /// EntityId and this as parent; otherwise ViewModelService initialises it. Either way it is
    /// added to the collection with this as owner and returned to the caller.
    /// </summary>
    public UseCaseFlowRshpViewModel CreateItemInAssignedUseCaseFlows(bool localInitialization)
    {
        UseCaseFlowRshpViewModel viewModel;

        if (localInitialization)
        {
            viewModel = new UseCaseFlowRshpViewModel();
            viewModel.InitNew(EntityId, this);
        }
        else
        {
            viewModel = ViewModelService.InitViewModel<UseCaseFlowRshpViewModel>(this);
        }
        
        _assignedUseCaseFlows.Add(this, viewModel);
        return viewModel;
    }

    /// <summary>
    /// The read-only AssignedUseCaseFlows wrapper shows the removal, since it wraps this same
    /// collection.
    /// </summary>
    public void RemoveItemFromAssignedUseCaseFlows(UseCaseFlowRshpViewModel item)
    {
      _assignedUseCaseFlows.Remove(item);
    }
    #endregion



    #region UseCaseSlices

        /// <summary>
        /// Holds children typed as plain ViewModel, so slices of any view model type can be stored;
        /// in this class only AddChild and CopyFromViewData add to it.
        /// </summary>
        private ViewModelCollection<ViewModel> _useCaseSlices = new ViewModelCollection<ViewModel>();


        public ReadOnlyObservableCollection<ViewModel> UseCaseSlices { get; private set; }
        #endregion





    /// <summary>
    /// The wrappers must exist before anything reads the collections, or the properties stay null.
    /// ReadOnlyObservableCollection wraps the live collection, so later adds and removes show
    /// through it without rebuilding the wrapper.
    /// </summary>
    public UseCaseSliceStoryViewModel()
    {
        AssignedUseCaseFlows = new ReadOnlyObservableCollection<UseCaseFlowRshpViewModel>(_assignedUseCaseFlows);
        base.ObserveChildren(_assignedUseCaseFlows);
        UseCaseSlices = new ReadOnlyObservableCollection<ViewModel>(_useCaseSlices);
        base.ObserveChildren(_useCaseSlices);
    }

    protected override void Validate()
    {
       ValidateName();
ValidateAssignedUseCaseFlows();
ValidateUseCaseSlices();
ValidateUiIsSelected();
    }

    private void ValidateName()
    {
      string validationError = null;

      SetValidationError(nameof(Name), validationError);
    }

    private void ValidateAssignedUseCaseFlows()
    {
      string validationError = null;

      SetValidationError(nameof(AssignedUseCaseFlows), validationError);
    }

    protected override List<ViewModel> GetChildren()
    {
        var children = base.GetChildren();

        // Flows come first in the returned list, followed by the slices.
        children.AddRange(_assignedUseCaseFlows.Cast<ViewModel>());
children.AddRange(_useCaseSlices.Cast<ViewModel>());

        return children;
    }

    /// <summary>
    /// Routes a child attached by property name into the flows or slices collection; the flows
    /// branch casts, so a child that is not a UseCaseFlowRshpViewModel throws InvalidCastException
    /// there.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "AssignedUseCaseFlows")
        {
            _assignedUseCaseFlows.Add((UseCaseFlowRshpViewModel)childViewModel);

        }
        else if (propertyName == "UseCaseSlices")
        {
            _useCaseSlices.Add(childViewModel);

        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var useCaseSliceStoryViewData = (UseCaseSliceStoryViewData)viewData;
            
        Name = useCaseSliceStoryViewData.Name;
        _assignedUseCaseFlows.CopyFromViewDataCollection(this, useCaseSliceStoryViewData.AssignedUseCaseFlows);
_useCaseSlices.CopyFromViewDataCollection(this, useCaseSliceStoryViewData.UseCaseSlices);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var useCaseSliceStoryViewData = (UseCaseSliceStoryViewData)viewData;
        useCaseSliceStoryViewData.Name = Name;
        // UseCaseSlices is not written back; only the flows collection is converted to view data.
        useCaseSliceStoryViewData.AssignedUseCaseFlows = _assignedUseCaseFlows.GetViewDataCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseFlowRshpViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
         if (EntityId != null)
         {
           yield return EntityId;
         }
    }

    private void ValidateUiIsSelected()
    {
      string validationError = null;

      SetValidationError(nameof(UiIsSelected), validationError);
    }

        private void ValidateUseCaseSlices()
        {
          string validationError = null;

          SetValidationError(nameof(UseCaseSlices), validationError);
        }
  }
}
