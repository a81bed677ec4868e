/*
 * View model for one entry of an element-group history: it wraps a single
 * ElementHistoryEntryViewModel, keeps it parented to itself and reports it to the framework as its
 * own child. CopyFromViewData fills that child from ElementGroupHistoryEntryViewData through
 * ViewModelFactory. AddChild accepts it when the framework attaches it under
 * "ElementHistoryEntryView". The entry observes only its own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite1 part for class ElementGroupHistoryEntryViewModel */

	[ViewModel(typeof(ElementGroupHistoryEntryViewData))]
	[ViewModelCommandSettings(dontAllowTargeting: SupportedExtendedViewModelCommandKind.None,
									  dontAllowDeviance: SupportedExtendedViewModelCommandKind.Generic)]
	public partial class ElementGroupHistoryEntryViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView
		{
			get { return _elementHistoryEntryView; }
			// Private setter: the wrapped view changes only from within this class, which here
			// means when view data is loaded.
			private set
			{
				if (_elementHistoryEntryView != value)
				{
					_elementHistoryEntryView = value;
					// A null value is stored without re-parenting anything.
					if (_elementHistoryEntryView != null)
					{
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}
	protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
	{
		System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();
		// Added even when null, so the list may contain a null entry.
		result.Add(_elementHistoryEntryView);
		return result;
	}
	protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
	{
		switch (propertyName)
		{
		case "ElementHistoryEntryView":
			// Assigning the field directly raises no change notification; parenting happens after
			// the switch.
			_elementHistoryEntryView = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel) childViewModel;
			break;

		default:
			base.AddChild(childViewModel, propertyName);
			break;
		}
		childViewModel.SetParentViewModel(this);
	}

	protected override void CopyFromViewData(ViewData viewData)
	{
		var elementGroupHistoryEntryViewData = (ElementGroupHistoryEntryViewData)viewData;
		// Null data clears the wrapped view; otherwise it comes from ViewModelFactory with this
		// entry as parent.
		ElementHistoryEntryView = elementGroupHistoryEntryViewData.ElementHistoryEntryView != null 
			? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, elementGroupHistoryEntryViewData.ElementHistoryEntryView) 
			: null;
	}

	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (EntityId != null) 
		{
			yield return EntityId;                        
		}
	}}
}
