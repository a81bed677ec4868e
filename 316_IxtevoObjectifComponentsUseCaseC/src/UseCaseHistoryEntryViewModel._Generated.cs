/*
 * Wraps one ElementHistoryEntryViewModel child for a use case history entry. The child is created
 * from the view data through ViewModelFactory and attached with this view model as parent. The
 * class derives from ViewModel rather than ValidatingViewModel and runs no validation. Of the copy
 * methods, it overrides only CopyFromViewData.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;
using System.Collections;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	// GENERATED source file for <<ViewModel>> UseCaseHistoryEntryViewModel - don't change this file

	[ViewModel(typeof(UseCaseHistoryEntryViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
	public class UseCaseHistoryEntryViewModel : ViewModel
	{
		private ElementHistoryEntryViewModel _elementHistoryEntryView;
		
		
		public UseCaseHistoryEntryViewModel() : base() { }
		
		
		protected override List<ViewModel> GetChildren()
		{
			var list = base.GetChildren();
			list.Add(_elementHistoryEntryView);
			return list;
		}
		
		/// <summary>
		/// Assigns the child straight into the field, so no PropertyChanged is raised.
		/// childViewModel must not be null, since SetParentViewModel is called on it in every
		/// branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ElementHistoryEntryView")
			{
				_elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (UseCaseHistoryEntryViewData)viewData;
			// A null child in the view data clears the property. Otherwise the factory supplies
			// the child with this as parent argument.
			ElementHistoryEntryView = vd.ElementHistoryEntryView is null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, vd.ElementHistoryEntryView);
		}
		
		/// <summary>
		/// Yields only this entry's own id, and nothing when it is unset.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		public ElementHistoryEntryViewModel ElementHistoryEntryView
		{
			get { return _elementHistoryEntryView; }
			private set 
			{
				if (_elementHistoryEntryView != value)
				{
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null)
					{
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}
	}
	
	
}
