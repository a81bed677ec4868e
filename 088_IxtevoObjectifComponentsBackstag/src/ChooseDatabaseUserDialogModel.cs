/*
 * Backs a dialog for picking database users: it owns a list of user rows, a tri-state check-all
 * value and a selection view over the rows. Rows arrive through CopyFromViewData, after which each
 * row's PropertyChanged is hooked so that selecting or clearing a single row recalculates the
 * tri-state value. Setting AllElementsAreChecked pushes the choice down to the rows and then
 * recomputes the value from what the rows actually hold. After a set, the stored value therefore
 * mirrors the rows rather than the request. SelectedElements reads and rewrites the same
 * IsSelected flags on the rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;


using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// View model for the choose database user dialog data.
  /// </summary>
  [ViewModel( typeof( BackstageViewDatas.ChooseDatabaseUserDialogData ) )]
  public class ChooseDatabaseUserDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// Private, writable backing list; callers see it only through the read-only wrapper and change
    /// it through the Create and Remove methods, AddChild or CopyFromViewData.
    /// </summary>
    private readonly ViewModelCollection<AvailableDatabaseUserViewModel> _availableDatabaseUsers =
      new ViewModelCollection<AvailableDatabaseUserViewModel>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ChooseDatabaseUserDialogModel"/> class.
    /// </summary>
    public ChooseDatabaseUserDialogModel()
    {
      // The wrapper is created once over the backing list, so it reflects later additions and
      // removals without being replaced.
      AvailableDatabaseUsers = new ReadOnlyObservableCollection<AvailableDatabaseUserViewModel>( _availableDatabaseUsers );
    }

    /// <summary>
    /// <para>AutomationId: AvailableDatabaseUsers</para>
    /// <para>Gets AvailableDatabaseUsers</para>
    /// </summary>
    public ReadOnlyObservableCollection<AvailableDatabaseUserViewModel> AvailableDatabaseUsers
    {
      get;
      private set;
    }

    public AvailableDatabaseUserViewModel CreateItemInAvailableDatabaseUsers( Boolean localInitialization )
    {
      AvailableDatabaseUserViewModel newItem;
      // True builds the row here and initializes it with this dialog's EntityId and this dialog as
      // parent; false lets ViewModelService build it. Either way the row is then added to the
      // backing list with this dialog as owner.
      if ( localInitialization )
      {
        newItem = new AvailableDatabaseUserViewModel();
        newItem.InitNew( EntityId, this );
      }
      else
      {
        newItem = ViewModelService.InitViewModel<AvailableDatabaseUserViewModel>( this );
      }

      _availableDatabaseUsers.Add( this, newItem );
      return newItem;
    }

    public void RemoveItemFromAvailableDatabaseUsers( AvailableDatabaseUserViewModel item )
    {
      _availableDatabaseUsers.Remove( item );
    }

    /// <summary>
    /// Starts as false, matching a list with nothing selected; null stands for a mixed selection.
    /// </summary>
    private Boolean? _allElementsAreChecked = false;

    /// <summary>
    /// <para>AutomationId: AllElementsAreChecked</para>
    /// <para>Gets or sets the value of the all elements are checked checkbox</para>
    /// </summary>
    public Boolean? AllElementsAreChecked
    {
      get
      {
        return _allElementsAreChecked;
      }
      set
      {
        if ( value != _allElementsAreChecked )
        {
          // A null request arriving while everything is checked becomes false, so cycling a
          // tri-state check box from checked clears the rows instead of leaving them as they are.
          if ( !value.HasValue && _allElementsAreChecked == true )
            value = false;
          else if ( !value.HasValue && !_allElementsAreChecked == false )
            // ReSharper disable once ExpressionIsAlwaysNull
            value = true;

          // The field is not written here; UpdateAllElementsAreChecked derives it from the rows
          // afterwards. Example: three rows, one with IsVisibleInList false, and true is
          // requested. Only the two visible rows get selected, so the recount finds a mix and
          // stores null.
          ToggleAllElements( value );
          UpdateAllElementsAreChecked();
          FirePropertyChanged( "AllElementsAreChecked" );
        }
      }
    }

    private void ToggleAllElements( Boolean? selected )
    {
      // A null selection leaves every row unchanged.
      if ( !selected.HasValue )
        return;

      if ( selected.Value == true )
      {
        foreach ( AvailableDatabaseUserViewModel user in
          AvailableDatabaseUsers.Where( user => user.IsVisibleInList ) )
          user.IsSelected = true;
      }
      else
      {
        // Clearing covers every row, hidden ones included, whereas checking above only reaches
        // rows whose IsVisibleInList is true.
        foreach ( AvailableDatabaseUserViewModel user in AvailableDatabaseUsers )
          user.IsSelected = false;
      }
    }

    /// <summary>
    /// <para>AutomationId: SelectedElements</para>
    /// <para>Gets or sets the selected elements. Use this to avoid AutomationAssert
    /// warnings for tests without selection.</para>
    /// </summary>
    public IEnumerable<ViewModel> SelectedElements
    {
      get
      {
        // Evaluated lazily, so enumerating the result later reflects the IsSelected flags at that
        // time.
        return AvailableDatabaseUsers.Where( cur => cur.IsSelected );
      }
      set
      {
        // The existing selection is cleared first, so the new set replaces it rather than adding
        // to it; value is enumerated directly and must not be null.
        foreach ( AvailableDatabaseUserViewModel cur in AvailableDatabaseUsers.Where( cur => cur.IsSelected ) )
          cur.IsSelected = false;

        foreach ( ViewModel viewModel in value )
          viewModel.IsSelected = true;

        FirePropertyChanged( "SelectedElements" );
      }
    }


    protected override void Validate()
    {
      ValidateAvailableDatabaseUsers();
      ValidateSelectedElements();
      ValidateAllElementsAreChecked();
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> result = base.GetChildren();
      // Returns the base children followed by each user row, so the rows count as children of this
      // dialog.
      result.AddRange( _availableDatabaseUsers.Cast<ViewModel>() );
      return result;
    }

    protected override void AddChild( ViewModel childViewModel, String propertyName )
    {
      switch ( propertyName )
      {
        // Children attached under this property name go into the backing list; after the switch,
        // the parent link is set for every child whatever the name.
        case "AvailableDatabaseUsers":
          _availableDatabaseUsers.Add( (AvailableDatabaseUserViewModel)childViewModel );
          break;

        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }

      childViewModel.SetParentViewModel( this );
    }


    protected override void CopyFromViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.ChooseDatabaseUserDialogData)viewData;

      _availableDatabaseUsers.CopyFromViewDataCollection( this, viewDataRecast.AvailableDatabaseUsers );
      // Only rows present at this moment get the handler; rows added later through
      // CreateItemInAvailableDatabaseUsers or AddChild are not hooked by this call.
      AttachToAssignableGroups();
    }

    private void AttachToAssignableGroups()
    {
      foreach ( AvailableDatabaseUserViewModel user in AvailableDatabaseUsers )
        user.PropertyChanged += User_PropertyChanged;
    }

    private void User_PropertyChanged( Object sender, PropertyChangedEventArgs e )
    {
      if ( e.PropertyName == "IsSelected" )
        UpdateAllElementsAreChecked();
    }

    private void UpdateAllElementsAreChecked()
    {
      // All returns true on an empty list, so with no rows the first test wins and the value
      // becomes true. With two of three rows selected both tests fail and the value becomes null.
      var toggeledOn = AvailableDatabaseUsers.All( cur => cur.IsSelected );
      var toggeledOff = AvailableDatabaseUsers.All( cur => cur.IsSelected == false );

      if ( toggeledOn )
        _allElementsAreChecked = true;
      else if ( toggeledOff )
        _allElementsAreChecked = false;
      else
        _allElementsAreChecked = null;

      // Raised on every recount even when the value is unchanged, so a set through the property
      // above leads to two notifications for the same name.
      FirePropertyChanged( "AllElementsAreChecked" );
    }

    protected override void CopyToViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.ChooseDatabaseUserDialogData)viewData;

      viewDataRecast.AvailableDatabaseUsers = _availableDatabaseUsers.GetViewDataCollection<BackstageViewDatas.AvailableDatabaseUserViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
        yield return EntityId;
    }

    private void ValidateAvailableDatabaseUsers()
    {
      String error = null;

      SetValidationError( "AvailableDatabaseUsers", error );
    }

    private void ValidateSelectedElements()
    {
      String error = null;

      SetValidationError( "SelectedElements", error );
    }

    private void ValidateAllElementsAreChecked()
    {
      String error = null;

      SetValidationError( "AllElementsAreChecked", error );
    }
  }
}
