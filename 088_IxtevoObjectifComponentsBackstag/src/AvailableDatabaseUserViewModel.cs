/*
 * Holds one database user row for a selection list: login, full name, administrator flag, and a
 * visibility flag that defaults to true. The framework fills the row through CopyFromViewData and
 * reads it back through CopyToViewData. Both copy Login, IsAdministrator and FullName but never
 * IsVisibleInList, so visibility stays local to the view model. Each of those three setters stores
 * the value, runs Validate and then raises a change event, while the IsVisibleInList setter only
 * raises the event. Validate records a null error for every property, so it clears earlier errors
 * rather than adding new ones.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// Represents a single database user.
  /// </summary>
  [ViewModel( typeof( BackstageViewDatas.AvailableDatabaseUserViewData ) )]
  public class AvailableDatabaseUserViewModel : ValidatingViewModel
  {
    /// <summary><para>AutomationId: Login</para></summary>
    private String _login;

    /// <summary><para>AutomationId: IsAdministrator</para></summary>
    private Boolean _isAdministrator;

    /// <summary>
    /// Erstellt eine neue Instanz von <see cref="AvailableDatabaseUserViewModel"/>.
    /// </summary>
    public AvailableDatabaseUserViewModel()
    {
      // Starts visible so that a newly created row takes part when the owning dialog selects all
      // visible users.
      IsVisibleInList = true;
    }


    /// <summary>
    /// <para>Sets or gets Login</para>
    /// <para>AutomationId: Login</para>
    /// </summary>
    public String Login
    {
      get
      {
        return _login;
      }
      set
      {
        // The equality guard stops a repeated assignment of the same text from revalidating or
        // raising a change event; strings compare by value, so equal text counts as unchanged.
        if ( _login != value )
        {
          var oldValue = _login;
          _login = value;
          // Validation runs before the notification, so listeners reacting to the event already
          // find the refreshed error state.
          Validate();
          FirePropertyChanged( "Login" );
        }
      }
    }


    /// <summary>
    /// <para>Sets or gets IsAdministrator</para>
    /// <para>AutomationId: IsAdministrator</para>
    /// </summary>
    public Boolean IsAdministrator
    {
      get
      {
        return _isAdministrator;
      }
      set
      {
        if ( _isAdministrator != value )
        {
          var oldValue = _isAdministrator;
          _isAdministrator = value;
          Validate();
          FirePropertyChanged( "IsAdministrator" );
        }
      }
    }


    /// <summary>
    /// Re-evaluates every property, not only the one that changed; each helper passes a null error,
    /// which leaves all four properties without an error.
    /// </summary>
    protected override void Validate()
    {
      ValidateLogin();
      ValidateIsAdministrator();
      ValidateFullName();
      ValidateIsVisibleInList();
    }

    private void ValidateLogin()
    {
      String error = null;
      SetValidationError( "Login", error );
    }

    private void ValidateIsAdministrator()
    {
      String error = null;
      SetValidationError( "IsAdministrator", error );
    }


    /// <summary>
    /// Assigning through the properties means each copied value that differs from the current one
    /// triggers Validate and a change event, up to three rounds for one copy.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.AvailableDatabaseUserViewData)viewData;

      Login = viewDataRecast.Login;
      IsAdministrator = viewDataRecast.IsAdministrator;
      FullName = viewDataRecast.FullName;
    }

    protected override void CopyToViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.AvailableDatabaseUserViewData)viewData;

      viewDataRecast.Login = Login;
      viewDataRecast.FullName = FullName;
      viewDataRecast.IsAdministrator = IsAdministrator;
    }

    /// <summary>
    /// Yields this model's own entity id when it has one, and an empty sequence otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
        yield return EntityId;
    }

    /// <summary><para>AutomationId: FullName</para></summary>
    private String _fullName;

    /// <summary>
    /// <para>Sets or gets FullName</para>
    /// <para>AutomationId: FullName</para>
    /// </summary>
    public String FullName
    {
      get
      {
        return _fullName;
      }
      set
      {
        if ( _fullName != value )
        {
          var oldValue = _fullName;
          _fullName = value;
          Validate();
          FirePropertyChanged( "FullName" );
        }
      }
    }

    private void ValidateFullName()
    {
      String error = null;

      SetValidationError( "FullName", error );
    }

    /// <summary><para>AutomationId: IsVisibleInList</para></summary>
    private Boolean _isVisibleInList;

    /// <summary>
    /// <para>Gets or sets the is visible in list.</para>
    /// <para>AutomationId: IsVisibleInList</para>
    /// </summary>
    public Boolean IsVisibleInList
    {
      get
      {
        return _isVisibleInList;
      }
      set
      {
        // Unlike the other setters this one does not call Validate, so toggling visibility leaves
        // validation errors untouched.
        if ( _isVisibleInList != value )
        {
          _isVisibleInList = value;
          FirePropertyChanged( "IsVisibleInList" );
        }
      }
    }

    private void ValidateIsVisibleInList()
    {
      String error = null;

      SetValidationError( "IsVisibleInList", error );
    }
  }
}
