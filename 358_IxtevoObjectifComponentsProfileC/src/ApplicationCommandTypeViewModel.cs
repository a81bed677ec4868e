/*
 * Holds one application command type for the profile configuration view. CopyFromViewData fills
 * Name and CommandUuid from an ApplicationCommandTypeViewData, and each setter raises a change
 * only when the value really differs. IsEnabled is not part of the view data. It is set from
 * outside, for example by ApplicationViewTypeViewModel.UpdateIsEnabledOnChildViews.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
   [ViewModel(typeof(ApplicationCommandTypeViewData))]
   public class ApplicationCommandTypeViewModel : ViewModel
   {
	  #region Observables
		
	  private string _name;
	  public string Name
	  {
	     get { return _name; }
	     internal set
	     {
		// Strings compare by value, so assigning the same text again raises no notification.
		if (_name != value)
		{
		   _name = value;
		   FirePropertyChanged(nameof(Name));
		}
	     }
	  }

	  protected override void CopyFromViewData(ViewData viewData)
	  {
	     // A view data of any other type makes this cast throw InvalidCastException.
	     ApplicationCommandTypeViewData vd = (ApplicationCommandTypeViewData) viewData;
	     Name = vd.Name;
	     CommandUuid = vd.CommandUuid;
	  }

	  protected override IEnumerable<EntityId> GetObservedEntityIds()
	  {
	     // Yields nothing while EntityId is null, so at most one id is observed.
	     if (EntityId != null)
	     {
		yield return EntityId;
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
		if (_isEnabled != value)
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

	  public ApplicationCommandTypeViewModel()
	  {

	  }

	  #endregion
   }
}
