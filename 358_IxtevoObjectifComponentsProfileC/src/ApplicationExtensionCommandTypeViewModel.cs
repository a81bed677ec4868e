/*
 * Holds one extension command type, which, unlike a plain command type, also carries the EntityId
 * of a component. CopyFromViewData copies the name, component id and command UUID from the view
 * data. GetObservedEntityIds reports both the item's own id and the component id, so changes to
 * either entity concern this model. IsEnabled is set from outside by the owning view type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
   [ViewModel(typeof(ApplicationExtensionCommandTypeViewData))]
   public class ApplicationExtensionCommandTypeViewModel : ViewModel
   {
	  #region Observables

	  private string _name;
	  public string Name
	  {
	     get { return _name; }
	     internal set
	     {
		if (_name != value)
		{
		   _name = value;
		   FirePropertyChanged(nameof(Name));
		}
	     }
	  }

	  EntityId _componentId;
	  public EntityId ComponentId
	  {
	     get { return _componentId; }
	     internal set
	     {
		// The new id is stored before the comparison, so the field always ends up holding the
		// newest id, even when no notification fires.
		EntityId tmpComponentId = _componentId;
		_componentId = value;
		// Notifies when the id goes from null to non-null, or when the old id differs from the new
		// one ignoring version. For example, the same component at version 3 replaced by version 4
		// is stored silently.
		if ((tmpComponentId == null && _componentId != null) || (tmpComponentId != null && !tmpComponentId.EqualsIgnoreVersion(_componentId)))
		{
		   FirePropertyChanged(nameof(ComponentId));
		}
	     }
	  }

	  protected override void CopyFromViewData(ViewData viewData)
	  {
	     // A view data of any other type makes this cast throw InvalidCastException.
	     ApplicationExtensionCommandTypeViewData vd = (ApplicationExtensionCommandTypeViewData)viewData;
	     Name = vd.Name;
	     ComponentId = vd.ComponentId;
	     CommandUuid = vd.CommandUuid;
	  }

	  protected override IEnumerable<EntityId> GetObservedEntityIds()
	  {
	     if(EntityId != null)
	     {
		yield return EntityId;
	     }
	     // The component id is observed as well, giving up to two ids; each one is skipped while
	     // it is null.
	     if(ComponentId != null)
	     {
		yield return ComponentId;
	     }
	  }

	  bool _isEnabled;
	  public bool IsEnabled
	  {
	     get
	     {
		return _isEnabled;
	     }

	     set
	     {
		if(_isEnabled != value)
		{
		   _isEnabled = value;
		   FirePropertyChanged(nameof(IsEnabled));
		}
	     }
	  }

	  private Guid _commandUuid;
	  public Guid CommandUuid
	  {
	     get { return _commandUuid; }
	     internal set
	     {
		if (_commandUuid != value)
		{
		   _commandUuid = value;
		   FirePropertyChanged(nameof(CommandUuid));
		}
	     }
	  }


	  #endregion

	    #region Construction
	  
	  public ApplicationExtensionCommandTypeViewModel()
	    {

	    }

	    #endregion
   }
}
