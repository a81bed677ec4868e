using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  /// <summary>
  /// Holds the dashboard's KPI items and chart items in two separate collections, each exposed
  /// read-only. Items are added through the Create methods or through AddChild.
  /// </summary>
  [ViewModel( typeof( SelectedDashBoardItemsViewData ) )]
  public class SelectedDashBoardItemsViewModel : ValidatingViewModel
  {
    #region Private Members
    #endregion
    #region Public Properties
    /// <summary>
    /// IKPI items from the user dashboard
    /// </summary>
    public ReadOnlyObservableCollection<SelectedDashBoardItemViewModel> DashBoardIKPIs { get; private set; }
    /// <summary>
    /// Chart items from the user dashboard
    /// </summary>
    public ReadOnlyObservableCollection<SelectedDashBoardItemViewModel> DashBoardCharts { get; private set; }
    #endregion

    private readonly ViewModelCollection<SelectedDashBoardItemViewModel> _dashBoardIKPIs = new ViewModelCollection<SelectedDashBoardItemViewModel>();
    private readonly ViewModelCollection<SelectedDashBoardItemViewModel> _dashBoardCharts = new ViewModelCollection<SelectedDashBoardItemViewModel>();

    #region Public Methods

    /// <summary>
    /// Constructor of view model generated from ViewData SelectedDashBoardItemsViewData
    /// </summary>
    public SelectedDashBoardItemsViewModel() : base()
    {
      // Both wrappers are built over the private collections once, in the constructor. Changes
      // through the Create/Remove methods show up in the public views.
      DashBoardIKPIs = new ReadOnlyObservableCollection<SelectedDashBoardItemViewModel>( _dashBoardIKPIs );
      DashBoardCharts = new ReadOnlyObservableCollection<SelectedDashBoardItemViewModel>( _dashBoardCharts );
    }

    /// <summary>
    /// Validate all properties
    /// </summary>
    protected override void Validate()
    {
      ValidateDashBoardIKPIs();
      ValidateDashBoardCharts();
    }

    /// <summary>
    /// Copy member variables from View Data
    /// </summary>
    /// <param name="viewData"></param>
    protected override void CopyFromViewData( ViewData viewData )
    {
      var selectedDashBoardItemsViewData = (SelectedDashBoardItemsViewData)viewData;
      // KPIs load before charts. That is the same order in which GetChildren lists them.
      _dashBoardIKPIs.CopyFromViewDataCollection( this, selectedDashBoardItemsViewData.DashBoardIKPIs );
      _dashBoardCharts.CopyFromViewDataCollection( this, selectedDashBoardItemsViewData.DashBoardCharts );
    }

    /// <summary>
    /// Copy member variables to View Data
    /// </summary>
    /// <param name="viewData"></param>
    protected override void CopyToViewData( ViewData viewData )
    {
      // A direct cast: passing view data of any other type throws InvalidCastException.
      var selectedDashBoardItemsViewData = (SelectedDashBoardItemsViewData)viewData;
      selectedDashBoardItemsViewData.DashBoardIKPIs = _dashBoardIKPIs.GetViewDataCollection<SelectedDashBoardItemViewData>();
      selectedDashBoardItemsViewData.DashBoardCharts = _dashBoardCharts.GetViewDataCollection<SelectedDashBoardItemViewData>();
    }

    /// <summary>
    /// Observes only this model's entity, and nothing when EntityId is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if( EntityId != null )
      {
        yield return EntityId;
      }
    }


    private void ValidateDashBoardIKPIs()
    {
      string validationError = null;

      SetValidationError( nameof( DashBoardIKPIs ), validationError );
    }

    private void ValidateDashBoardCharts()
    {
      string validationError = null;

      SetValidationError( nameof( DashBoardCharts ), validationError );
    }
    #endregion

    #region Implementation of ViewModel

    /// <summary>
    /// Get list of child view models of this view model
    /// </summary>
    /// <returns>all child view models</returns>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      // Children are listed as base children, then KPIs, then charts.
      result.AddRange( _dashBoardIKPIs.Cast<ViewModel>() );
      result.AddRange( _dashBoardCharts.Cast<ViewModel>() );
      return result;
    }

    /// <summary>
    /// Add a child view model
    /// </summary>
    /// <param name="childViewModel">child</param>
    /// <param name="propertyName">property this child belongs to</param>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      // The literals must match the property names exactly. Any unmatched name is handed to the
      // base class.
      if( propertyName == "DashBoardIKPIs" )
      {
        _dashBoardIKPIs.Add( (SelectedDashBoardItemViewModel)childViewModel );
      }
      else if( propertyName == "DashBoardCharts" )
      {
        _dashBoardCharts.Add( (SelectedDashBoardItemViewModel)childViewModel );
      }
      else
      {
        base.AddChild( childViewModel, propertyName );
      }
      // The parent is set whichever collection, or the base class, received the child.
      childViewModel.SetParentViewModel( this );
    }

    #endregion
    /// <summary>
    /// Create a new dependent view model
    /// </summary>
    /// <param name="localInitialization">true if the child can/should be initialized without client/server communication</param>
    /// <returns>new dependent view model</returns>
    public SelectedDashBoardItemViewModel CreateItemInDashBoardIKPIs( bool localInitialization )
    {
      // Local initialization creates the child without server communication. Otherwise
      // ViewModelService creates it. Neither path checks for an existing Uuid.
      SelectedDashBoardItemViewModel child;
      if( localInitialization )
      {
        child = new SelectedDashBoardItemViewModel();
        child.InitNew( EntityId, this );
      }
      else
      {
        child = ViewModelService.InitViewModel<SelectedDashBoardItemViewModel>( this, 0, null );
      }
      _dashBoardIKPIs.Add( this, child );

      return child;
    }

    /// <summary>
    /// Remove a dependent view model
    /// </summary>
    /// <param name="item">dependent view model to remove</param>
    public void RemoveItemFromDashBoardIKPIs( SelectedDashBoardItemViewModel item )
    {
      // Removes the item from the KPI collection only. Items held in the chart collection are not
      // affected.
      _dashBoardIKPIs.Remove( item );
    }
    /// <summary>
    /// Create a new dependent view model
    /// </summary>
    /// <param name="localInitialization">true if the child can/should be initialized without client/server communication</param>
    /// <returns>new dependent view model</returns>
    public SelectedDashBoardItemViewModel CreateItemInDashBoardCharts( bool localInitialization )
    {
      // Same creation rules as CreateItemInDashBoardIKPIs, but the child goes into the chart
      // collection.
      SelectedDashBoardItemViewModel child;
      if( localInitialization )
      {
        child = new SelectedDashBoardItemViewModel();
        child.InitNew( EntityId, this );
      }
      else
      {
        child = ViewModelService.InitViewModel<SelectedDashBoardItemViewModel>( this, 0, null );
      }
      _dashBoardCharts.Add( this, child );

      return child;
    }

    /// <summary>
    /// Remove a dependent view model
    /// </summary>
    /// <param name="item">dependent view model to remove</param>
    public void RemoveItemFromDashBoardCharts( SelectedDashBoardItemViewModel item )
    {
      // Removes the item from the chart collection only. The KPI collection is untouched.
      _dashBoardCharts.Remove( item );
    }
  }
}
