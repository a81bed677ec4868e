/*
 * Holds one attribute of an application view type: its name, its type text and its attribute UUID,
 * copied from ApplicationViewAttributeViewData. Setters raise a property change only on a real
 * change. The publicly settable IsEnabled is driven by the owning view type through
 * UpdateIsEnabledOnChildViews. The model observes only its own entity id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
   [ViewModel(typeof(ApplicationViewAttributeViewData))]
   public class ApplicationViewAttributeViewModel : ViewModel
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

	  private string _type;
	  public string Type
	  {
	     get { return _type; }
	     // Internal, like Name and AttributeUuid, so only code in this assembly can change it;
	     // IsEnabled alone has a public setter.
	     internal set
	     {
		if (_type != value)
		{
		   _type = value;
		   FirePropertyChanged(nameof(Type));
		}
	     }
	  }

	  protected override void CopyFromViewData(ViewData viewData)
	  {
	     // A view data of any other type makes this cast throw InvalidCastException.
	     ApplicationViewAttributeViewData vd = (ApplicationViewAttributeViewData)viewData;
	     Name = vd.Name;
	     Type = vd.Type;
	     AttributeUuid = vd.AttributeUuid;
	  }

	  protected override IEnumerable<EntityId> GetObservedEntityIds()
	  {
	     if (EntityId != null)
	     {
		yield return EntityId;
	     }
	  }

	  private Guid _attributeUuid;
	  public Guid AttributeUuid
	  {
	     get { return _attributeUuid; }
	     internal set
	     {
		// Guids compare by value, so copying Guid.Empty over Guid.Empty raises nothing.
		if (_attributeUuid != value)
		{
		   _attributeUuid = value;
		   FirePropertyChanged(nameof(AttributeUuid));
		}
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


	  #endregion

        #region Construction

	  public ApplicationViewAttributeViewModel()
        {
        }

        #endregion
   }
}
