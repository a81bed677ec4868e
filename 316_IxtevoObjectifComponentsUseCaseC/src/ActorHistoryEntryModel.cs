/*
 * Wraps one element-history child view model as a single entry in a history list, built from
 * ActorHistoryEntryData. CopyFromViewData turns the data's nested entry into a view model through
 * ViewModelFactory.GetOrCreate, or clears it when the data has none. The private setter then
 * adopts the new model as a child and notifies bindings. GetChildren and AddChild give the
 * framework this same child when it walks or rebuilds the tree.
 */
using System.Collections;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModelAttribute(typeof(ActorHistoryEntryData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
	public class ActorHistoryEntryModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var childrenLinks = base.GetChildren();
			// The element-history model is appended after the base children as this entry's only
			// own child.
			childrenLinks.Add(_elementHistoryEntryView);
			return childrenLinks;
		}
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ElementHistoryEntryView")
			{
			    // Writes the field directly and skips the property setter, so no change
			    // notification fires here. The parent link is set just below.
			    _elementHistoryEntryView = ((Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel)(childViewModel));
			}
			else
			{
			    base.AddChild(childViewModel, propertyName);
			}
			// Runs for whichever branch was taken, so every accepted child gets this entry as
			// parent.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if any other data type is passed in.
			var viewDataCasted = (ActorHistoryEntryData)viewData;
			// Null nested data gives null without a factory call. The setter then notifies only if
			// a model was held before.
			ElementHistoryEntryView = viewDataCasted.ElementHistoryEntryView != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, viewDataCasted.ElementHistoryEntryView) : default(Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel);
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields one id when EntityId is set and none when it is null.
			if (this.EntityId != null)		yield return this.EntityId;
		}
	
	    /// <summary>
	    /// Initializes a new instance of the ActorHistoryEntryModel class.
	    /// </summary>
		public ActorHistoryEntryModel()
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
		        // If GetOrCreate hands back the instance already held, nothing is stored and no
		        // event is raised.
		        if (_elementHistoryEntryView != value)
		        {
		            _elementHistoryEntryView = value;
		            // Null is accepted and only skips the parent link; the notification below
		            // still fires.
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
