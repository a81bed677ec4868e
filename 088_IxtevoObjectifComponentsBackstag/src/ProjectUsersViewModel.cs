/*
 * Backs a project users screen with two child collections, project groups and project users,
 * loaded from ProjectUsersViewData and exposed through read-only wrappers. Selection lives in each
 * entry's IsSelected flag, which the selection properties query and rewrite. SelectedItem
 * separately caches one view model and drops it once it can no longer be found among the users,
 * the groups or the groups' direct members. Children arrive through the Create and Remove methods,
 * or through AddChild when the framework rebuilds the tree. CopyFromViewData and CopyToViewData
 * move the collections between model and view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [RiaFramework.RiaViewModel.ViewModel( typeof( ProjectUsersViewData ) )]
  public class ProjectUsersViewModel
    : RiaFramework.RiaViewModel.ValidatingViewModel
  {
    #region Public Class Initializer

    public ProjectUsersViewModel()
    {
      // The read-only wrappers track the private collections, so bindings see every change while
      // outside code can only mutate them through the Create and Remove methods.
      ProjectGroups
        = new ReadOnlyObservableCollection<ProjectGroupEntryViewModel>( _projectGroups );
      ProjectUsers
        = new ReadOnlyObservableCollection<ProjectUserEntryViewModel>( _projectUsers );
    }

    #endregion Public Class Initializer

    #region Public Properties

    public ProjectGroupEntryViewModel SelectedProjectGroup
    {
      get
      {
        // Returns the first entry whose IsSelected is true, or null when none is; with several
        // selected, collection order decides which one comes back.
        return ProjectGroups.FirstOrDefault( cur => cur.IsSelected == true );
      }
      // Deselects every selected group before marking value, so assigning null simply clears the
      // group selection; no change notification is raised here.
      set
      {
        foreach ( ProjectGroupEntryViewModel curProjectGroupEntryViewModel
          in ProjectGroups.Where( item => item.IsSelected == true ) )
        {
          curProjectGroupEntryViewModel.IsSelected = false;
        }
        if ( value != null )
        {
          value.IsSelected = true;
        }
      }
    }

    public IEnumerable<ProjectGroupEntryViewModel> SelectedProjectGroups
    {
      get
      {
        return ProjectGroups.Where( cur => cur.IsSelected == true );
      }
      set
      {
        // The new set replaces the old one rather than adding to it, because all current
        // selections are cleared first; a null value leaves nothing selected.
        foreach ( ProjectGroupEntryViewModel item
          in ProjectGroups.Where( item => item.IsSelected == true ) )
        {
          item.IsSelected = false;
        }
        if ( value != null )
        {
          foreach ( ProjectGroupEntryViewModel item in value )
          {
            item.IsSelected = true;
          }
        }
      }
    }

    public ProjectUserEntryViewModel SelectedProjectUser
    {
      get
      {
        return ProjectUsers.FirstOrDefault( cur => cur.IsSelected == true );
      }
      // Same clear-then-mark pattern as SelectedProjectGroup, applied to the user entries.
      set
      {
        foreach ( ProjectUserEntryViewModel curProjectUserEntryViewModel
          in ProjectUsers.Where( item => item.IsSelected == true ) )
        {
          curProjectUserEntryViewModel.IsSelected = false;
        }
        if ( value != null )
        {
          value.IsSelected = true;
        }
      }
    }

    public ViewModel SelectedItem
    {
      get
      {
        // A cached item that has left the lists is forgotten on read: a user removed from
        // ProjectUsers and not a member of any group makes this return null and resets the field.
        if ( !VerifySelectedItem( _selectedItem ) )
        {
          _selectedItem = null;
        }
        return _selectedItem;
      }
      set
      {
        if ( _selectedItem != value )
        {
          _selectedItem = value;
          // Notifies all five selection properties, not only SelectedItem, so bindings on any of
          // them re-read their values.
          FirePropertyChanged( "SelectedProjectUser" );
          FirePropertyChanged( "SelectedProjectUsers" );
          FirePropertyChanged( "SelectedProjectGroup" );
          FirePropertyChanged( "SelectedProjectGroups" );
          FirePropertyChanged( "SelectedItem" );
        }
      }
    }

    public IEnumerable<ViewModel> SelectedProjectUsers
    {
      get
      {
        // Typed as ViewModel, so the setter accepts any view models and sets IsSelected on each
        // one passed in.
        return ProjectUsers.Where( cur => cur.IsSelected == true );
      }
      set
      {
        foreach ( ProjectUserEntryViewModel item
          in ProjectUsers.Where( item => item.IsSelected == true ) )
        {
          item.IsSelected = false;
        }
        if ( value != null )
        {
          foreach ( ViewModel item in value )
          {
            item.IsSelected = true;
          }
        }
        // Unlike the other selection setters, this one raises its own change notification after
        // updating the flags.
        FirePropertyChanged( "SelectedProjectUsers" );
      }
    }

    #endregion Public Properties

    #region Private Methods

    /// <summary>
    /// Returns true when selectedItem is a direct user, a direct group, or appears in any group's
    /// member groups or member users. Only one level of membership is searched, so a member of a
    /// member group counts as missing; null always returns false.
    /// </summary>
    private bool VerifySelectedItem( ViewModel selectedItem )
    {
      if ( selectedItem == null )
      {
        return false;
      }
      if ( ProjectUsers.Any( cur => cur == selectedItem )
        || ProjectGroups.Any( cur => 
          ( cur == selectedItem )
          || cur.ProjectGroupMemberGroups.Contains( selectedItem )
          || cur.ProjectGroupMemberUsers.Contains( selectedItem ) ) )
      {
        return true;
      }
      return false;
    }

    #endregion Private Methods

    #region Associations

    public ReadOnlyObservableCollection<ProjectGroupEntryViewModel> ProjectGroups { get; private set; }

    public ProjectGroupEntryViewModel CreateItemInProjectGroups( bool localInitialization )
    {
      ProjectGroupEntryViewModel newItem;
      // Local initialization builds the entry here and attaches it to this model's EntityId with
      // this as parent; otherwise ViewModelService creates and initializes it.
      if ( localInitialization )
      {
        newItem = new ProjectGroupEntryViewModel();
        newItem.InitNew( this.EntityId, this );
      }
      else
      {
        newItem = ViewModelService.InitViewModel<ProjectGroupEntryViewModel>( this, 0, null );
      }
      // Added before returning, so the caller receives an entry that is already visible in
      // ProjectGroups.
      _projectGroups.Add( this, newItem );
      return newItem;
    }

    public void RemoveItemFromProjectGroups( ProjectGroupEntryViewModel item )
    {
      _projectGroups.Remove( item );
    }

    #endregion Associations

    #region Validation

    /// <summary>
    /// Runs each per-property validator in turn; each one passes a null error string for its
    /// property to SetValidationError.
    /// </summary>
    protected override void Validate()
    {
      ValidateProjectGroups();
      ValidateProjectUsers();
      ValidateSelectedItem();
      ValidateIsAdministrativeMode();
      ValidateSelectedProjectUser();
      ValidateSelectedProjectGroup();
      ValidateSelectedProjectUsers();
      ValidateIsFilterEnabled();
      ValidateSelectedProjectGroups();
      ValidateLocalizedFunctionalScopesHeaderLabel();
    }

    /// <summary>
    /// Extends the base children with all groups and then all users, in that order.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange( _projectGroups.Cast<ViewModel>() );
      children.AddRange( _projectUsers.Cast<ViewModel>() );
      return children;
    }

    /// <summary>
    /// Routes a child into the collection named by propertyName and falls back to the base class
    /// for any other name; the parent link is set in every case.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      switch ( propertyName )
      {
        case "ProjectGroups":
          // A child whose type does not match its property name makes this cast throw.
          _projectGroups.Add( (ProjectGroupEntryViewModel)childViewModel );
          break;
        case "ProjectUsers":
          _projectUsers.Add( (ProjectUserEntryViewModel)childViewModel );
          break;
        default: base.AddChild( childViewModel, propertyName ); break;
      }
      childViewModel.SetParentViewModel( this );
    }

    protected override void CopyFromViewData( RiaFramework.RiaViewData.ViewData viewData )
    {
      ProjectUsersViewData typedViewData = (ProjectUsersViewData)viewData;
      // Assigned before the collections are synced; if the value changes, its setter runs Validate
      // at this point.
      IsAdministrativeMode = typedViewData.IsAdministrativeMode;
      _projectGroups.CopyFromViewDataCollection( this, typedViewData.ProjectGroups );
      _projectUsers.CopyFromViewDataCollection( this, typedViewData.ProjectUsers );
    }

    protected override void CopyToViewData( RiaFramework.RiaViewData.ViewData viewData )
    {
      // Writes back only the two collections; IsAdministrativeMode is not copied into the view
      // data.
      ProjectUsersViewData typedViewData = (ProjectUsersViewData)viewData;
      typedViewData.ProjectGroups = _projectGroups.GetViewDataCollection<ProjectGroupEntryViewData>();
      typedViewData.ProjectUsers = _projectUsers.GetViewDataCollection<ProjectUserEntryViewData>();
    }

    protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
      {
        yield return EntityId;
      }
    }

    public ReadOnlyObservableCollection<ProjectUserEntryViewModel> ProjectUsers { get; private set; }

    public ProjectUserEntryViewModel CreateItemInProjectUsers( bool localInitialization )
    {
      ProjectUserEntryViewModel newItem;
      if ( localInitialization )
      {
        newItem = new ProjectUserEntryViewModel();
        // Mirrors CreateItemInProjectGroups: local construction or creation through
        // ViewModelService, then the entry is added before it is returned.
        newItem.InitNew( this.EntityId, this );
      }
      else
      {
        newItem = ViewModelService.InitViewModel<ProjectUserEntryViewModel>( this, 0, null );
      }
      _projectUsers.Add( this, newItem );
      return newItem;
    }

    private void ValidateIsAdministrativeMode()
    {
      string isAdministrativeModeError = null;

      SetValidationError( "IsAdministrativeMode", isAdministrativeModeError );
    }

    public void RemoveItemFromProjectUsers( ProjectUserEntryViewModel item )
    {
      _projectUsers.Remove( item );
    }

    private void ValidateSelectedItem()
    {
      string selectedItemError = null;

      SetValidationError( "SelectedItem", selectedItemError );
    }

    public bool IsFilterEnabled
    {
      get
      {
        return _isFilterEnabled;
      }
      set
      {
        if ( _isFilterEnabled != value )
        {
          _isFilterEnabled = value;
          FirePropertyChanged( "IsFilterEnabled" );
        }
      }
    }

    public bool IsAdministrativeMode
    {
      get
      {
        return _isAdministrativeMode;
      }
      set
      {
        if ( _isAdministrativeMode != value )
        {
          // Validate runs before the notification, so handlers of the IsAdministrativeMode change
          // already see the updated validation errors.
          _isAdministrativeMode = value;
          Validate();
          FirePropertyChanged( "IsAdministrativeMode" );
        }
      }
    }

    private void ValidateSelectedProjectUser()
    {
      string selectedProjectUserError = null;

      SetValidationError( "SelectedProjectUser", selectedProjectUserError );
    }

    private void ValidateProjectGroups()
    {
      string projectGroupsError = null;

      SetValidationError( "ProjectGroups", projectGroupsError );
    }

    private void ValidateProjectUsers()
    {
      string projectUsersError = null;

      SetValidationError( "ProjectUsers", projectUsersError );
    }

    private void ValidateSelectedProjectGroup()
    {
      string selectedProjectGroupError = null;

      SetValidationError( "SelectedProjectGroup", selectedProjectGroupError );
    }

    private void ValidateSelectedProjectUsers()
    {
      string selectedProjectUsersError = null;

      SetValidationError( "SelectedProjectUsers", selectedProjectUsersError );
    }

    private void ValidateIsFilterEnabled()
    {
      string isFilterEnabledError = null;

      SetValidationError( "IsFilterEnabled", isFilterEnabledError );
    }

    private void ValidateSelectedProjectGroups()
    {
      string selectedProjectGroupsError = null;

      SetValidationError( "SelectedProjectGroups", selectedProjectGroupsError );
    }

    #endregion Validation

    #region Private Fields

    /// <summary>
    /// Owned by this model; the wrappers created in the constructor are the only public access to
    /// these collections.
    /// </summary>
    private readonly ViewModelCollection<ProjectGroupEntryViewModel> _projectGroups = new ViewModelCollection<ProjectGroupEntryViewModel>();
    private readonly ViewModelCollection<ProjectUserEntryViewModel> _projectUsers = new ViewModelCollection<ProjectUserEntryViewModel>();

    #endregion Private Fields


    #region Private Fields

    /// <summary>
    /// Cached selection that VerifySelectedItem checks on every read of SelectedItem.
    /// </summary>
    private ViewModel _selectedItem;

    #endregion Private Fields


    #region Private Fields

    private bool _isFilterEnabled;

    #endregion Private Fields


    #region Private Fields

    private bool _isAdministrativeMode;

    #endregion Private Fields

    public string Name
    {
      get
      {
        // The type's full name is the localization key and is looked up on every read; any result
        // starting with "@" yields an empty string instead.
        string localizedName = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(this.GetType().FullName);
        if ( !localizedName.StartsWith( "@" ) )
        {
          return localizedName;
        }
        return string.Empty;
      }
    }
    #region Public Properties

    public string LocalizedFunctionalScopesHeaderLabel
    {
      get
      {
        // Re-read from the localization manager on each get; the as cast gives null when the
        // result is not a string.
        return Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.Localize("ProjectUsersView_GroupBoxHeader_FunctionalScopes_Header_Stringformat", true, false, false) as string;
      }
      // Ignores the assigned value and only raises a change notification, so assigning anything
      // makes bindings fetch the localized text again.
      set
      {
        FirePropertyChanged( "LocalizedFunctionalScopesHeaderLabel" );
      }
    }

    #endregion Public Properties

    #region Private Methods

    private void ValidateLocalizedFunctionalScopesHeaderLabel()
    {
      string localizedFunctionalScopesHeaderLabelError = null;

      SetValidationError( "LocalizedFunctionalScopesHeaderLabel", localizedFunctionalScopesHeaderLabelError );
    }

    #endregion Private Methods

  }
}
