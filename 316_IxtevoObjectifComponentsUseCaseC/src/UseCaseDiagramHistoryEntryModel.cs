/*
 * Wraps one element-history child view model as a single entry in a history list, built from
 * UseCaseDiagramHistoryEntryData. CopyFromViewData gets the child from
 * ViewModelFactory.GetOrCreate when the data carries one, or clears it otherwise. The private
 * setter links the child to this entry and notifies bindings. GetChildren and AddChild hand the
 * framework the same child when it walks or rebuilds the tree.
 */
using System.Collections;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModelAttribute(typeof(UseCaseDiagramHistoryEntryData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
	public class UseCaseDiagramHistoryEntryModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var childrenLinks = base.GetChildren();
			// The single own child is added after the base children.
			childrenLinks.Add(_elementHistoryEntryView);
			return childrenLinks;
		}
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ElementHistoryEntryView")
			{
			    // The field is assigned directly, bypassing the setter and its notification. The
			    // parent is linked just below.
			    _elementHistoryEntryView = ((Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel)(childViewModel));
			}
			else
			{
			    base.AddChild(childViewModel, propertyName);
			}
			// Runs whichever branch was taken, so every accepted child gets this entry as parent.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if any other data type is passed in.
			var viewDataCasted = (UseCaseDiagramHistoryEntryData)viewData;
			// Missing nested data yields null without calling the factory. The setter then fires
			// only if a child was held before.
			ElementHistoryEntryView = viewDataCasted.ElementHistoryEntryView != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, viewDataCasted.ElementHistoryEntryView) : default(Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel);
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields one id when EntityId is set and none when it is null.
			if (this.EntityId != null)		yield return this.EntityId;
		}
	
	    /// <summary>
	    /// Initializes a new instance of the UseCaseDiagramHistoryEntryModel class.
	    /// </summary>
		public UseCaseDiagramHistoryEntryModel()
		{

		}
		
	    #region Forms ILS Properties
	
	    public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView
		{
		    get
		    {
		        return _elementHistoryEntryView;
		    }
		    private set
		    {
		        // The same instance, for example one handed back again by GetOrCreate, causes no
		        // store and no event.
		        if (_elementHistoryEntryView != value)
		        {
		            _elementHistoryEntryView = value;
		            // Null is stored and notified but gets no parent link.
		            if (_elementHistoryEntryView != null)
		            {
		                 _elementHistoryEntryView.SetParentViewModel(this);
		            }
		            FirePropertyChanged("ElementHistoryEntryView");
		        }
		    }
		}
	#endregion
	}
}
