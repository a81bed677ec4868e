/*
 * Holds the system menu, whose only content is a system settings submenu. The constructor creates
 * a default submenu, so the property is set before any data arrives. CopyFromViewData then
 * replaces it with the instance that the view-model factory returns for the incoming data, or with
 * null when the data carries none. Whenever a non-null submenu is assigned through the property,
 * it gets this menu as parent.
 */
using System;
using System.Collections.Generic;


using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel( typeof( BackstageViewDatas.SystemMenuViewData ) )]
  public class SystemMenuViewModel : ViewModel
  {

    protected override void CopyFromViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.SystemMenuViewData)viewData;

      // GetOrCreate receives this menu and the submenu data; assigning through the property then
      // links the parent and raises the change event.
      SystemSettingsMenu = viewDataRecast.SystemSettingsMenu != null
      ? ViewModelFactory.GetOrCreate<SystemSettingsMenuViewModel>( this, viewDataRecast.SystemSettingsMenu )
      : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
        yield return EntityId;
    }

    /// <summary>
    /// <para>AutomationId: SystemSettingsMenu</para>
    /// </summary>
    private SystemSettingsMenuViewModel _systemSettingsMenu;

    /// <summary>
    /// <para>Gets or sets the system settings menu.</para>
    /// <para>AutomationId: SystemSettingsMenu</para>
    /// </summary>
    public SystemSettingsMenuViewModel SystemSettingsMenu
    {
      get
      {
        return _systemSettingsMenu;
      }
      set
      {
        // Reassigning the same instance is ignored, so the parent is not reset and no event is
        // raised.
        if ( _systemSettingsMenu != value )
        {
          _systemSettingsMenu = value;
          if ( _systemSettingsMenu != null )
          {
            _systemSettingsMenu.SetParentViewModel( this );
          }
          FirePropertyChanged( "SystemSettingsMenu" );
        }
      }
    }

    /// <summary>
    /// <para>AutomationId: SystemMenu</para>
    /// <para>Initializes a new instance of the
    /// <see cref="SystemMenuViewModel"/> class.</para>
    /// </summary>
    public SystemMenuViewModel()
    {
      SystemSettingsMenu = new SystemSettingsMenuViewModel();
      SystemSettingsMenu.InitNew( null );
    }

    protected override List<ViewModel> GetChildren()
    {
      var vml = base.GetChildren();
      vml.Add( _systemSettingsMenu );
      return vml;
    }

    protected override void AddChild( ViewModel childViewModel, String propertyName )
    {
      switch ( propertyName )
      {
        case "SystemSettingsMenu":
          // Writes the field directly and bypasses the setter, so no change event is raised here;
          // the parent link is still set after the switch.
          _systemSettingsMenu = (SystemSettingsMenuViewModel)childViewModel;
          break;

        default:
          base.AddChild( childViewModel, propertyName );
          break;

      }

      childViewModel.SetParentViewModel( this );
    }


  }
}
