/*
 * Presents the list of database users together with an administrative-mode flag and the number of
 * local named-user licenses on the server. CopyFromViewData sets the two scalars first and then
 * rebuilds the user rows from the view data, with this model as their owner. Rows live in a
 * private collection that is exposed read-only. They enter through CopyFromViewData,
 * CreateItemInDatabaseUsers or AddChild, and leave through RemoveItemFromDatabaseUsers. Both
 * scalar setters are internal and raise a change event only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// ViewModel for the database users
  /// </summary>
  [ViewModel( typeof( BackstageViewDatas.DatabaseUsersViewData ) )]
  public class DatabaseUsersViewModel : ViewModel
  {
    /// <summary>
    /// Returns the localized name of the dialog.
    /// </summary>
    public String Name
    {
      get
      {
        // The lookup key is the full type name of the runtime instance, so a subclass gets its own
        // key. A result that begins with "@" yields an empty string instead of being shown.
        var localizedString  = LocalizationService.Localize(GetType().FullName);  
				if(!localizedString.StartsWith( "@" ))
					return localizedString;
				return String.Empty;
      }
    }
    
    
    private readonly ViewModelCollection<DatabaseUserViewModel> _databaseUsers =
      new ViewModelCollection<DatabaseUserViewModel>();

    /// <summary>
    /// <para>Initializes a new instance of the
    /// <see cref="DatabaseUsersViewModel"/> class.</para>
    /// </summary>
    public DatabaseUsersViewModel()
    {
      // Wrapped once over the backing collection, so bindings keep seeing later additions and
      // removals.
      DatabaseUsers = new ReadOnlyObservableCollection<DatabaseUserViewModel>( _databaseUsers );
    }

    private Boolean _isAdministrativeMode;

    /// <summary>
    /// <para>Gets flag if administrative mode is active.</para>
    /// </summary>
    public Boolean IsAdministrativeMode
    {
      get
      {
        return _isAdministrativeMode;
      }
      internal set
      {
        if ( _isAdministrativeMode != value )
        {
          _isAdministrativeMode = value;
          FirePropertyChanged( "IsAdministrativeMode" );
        }
      }
    }

    /// <summary>
    /// <para>AutomationId: DatabaseUsers</para>
    /// <para>Gets database users</para>
    /// </summary>
    public ReadOnlyObservableCollection<DatabaseUserViewModel> DatabaseUsers
    {
      get;
      private set;
    }

    public DatabaseUserViewModel CreateItemInDatabaseUsers( Boolean localInitialization )
    {
      DatabaseUserViewModel newItem;
      // With local initialization the row is built here with this model's EntityId and this model
      // as parent; otherwise ViewModelService creates it. Either way it is then added with this
      // model as owner.
      if ( localInitialization )
      {
        newItem = new DatabaseUserViewModel();
        newItem.InitNew( EntityId, this );
      }
      else
      {
        newItem = ViewModelService.InitViewModel<DatabaseUserViewModel>( this );
      }

      _databaseUsers.Add( this, newItem );
      return newItem;
    }

    public void RemoveItemFromDatabaseUsers( DatabaseUserViewModel item )
    {
      _databaseUsers.Remove( item );
    }

    /// <summary>
    /// Returns the base children followed by every user row.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> result = base.GetChildren();
      result.AddRange( _databaseUsers.Cast<ViewModel>() );
      return result;
    }

    protected override void AddChild( ViewModel childViewModel, String propertyName )
    {
      switch ( propertyName )
      {
        // Children with this property name land in the user list; after the switch, every child
        // gets this model as parent whatever the name.
        case "DatabaseUsers":
          _databaseUsers.Add( (DatabaseUserViewModel)childViewModel );
          break;

        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }

      childViewModel.SetParentViewModel( this );
    }

    protected override void CopyFromViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.DatabaseUsersViewData)viewData;

      IsAdministrativeMode = viewDataRecast.IsAdministrativeMode;
      CountOfLocalNamedUserLicensesOnServer = viewDataRecast.CountOfLocalNamedUserLicensesOnServer;      
      
      // The scalars are set before the rows are copied, so they already hold the new values while
      // the rows are built.
      _databaseUsers.CopyFromViewDataCollection( this, viewDataRecast.DatabaseUsers );
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields the model's own id only when one is present, and nothing otherwise.
      if ( EntityId != null )
        yield return EntityId;
    }
    
    
    private Int64 _countOfLocalNamedUserLicensesOnServer;
    /// <summary>
		/// <para>Gets the count of locally named user licenses on server.</para>
		/// </summary>
		public Int64 CountOfLocalNamedUserLicensesOnServer
		{
			get
			{
				return _countOfLocalNamedUserLicensesOnServer;
			}
			internal set
			{
				if ( _countOfLocalNamedUserLicensesOnServer != value )
				{
					_countOfLocalNamedUserLicensesOnServer = value;
					FirePropertyChanged( "CountOfLocalNamedUserLicensesOnServer" );
				}
			}
		}
  }
}
