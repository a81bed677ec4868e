/*
 * Wraps one linked ElementHistoryEntryViewModel as a row in a project's history. CopyFromViewData
 * resolves the linked element through ViewModelFactory, and the private setter makes this model
 * its parent. AddChild is a second route that sets the field directly. Besides its own ID, the
 * model observes the linked element's revision point ID whenever both are present.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{

	[ViewModel(typeof(OrganizationBrowserViewDatas.ProjectHistoryEntryViewData))]
	public class ProjectHistoryEntryViewModel : ViewModel
	{
		private ElementHistoryEntryViewModel _elementHistoryEntryView;
		/// <summary>
		/// Model Linked element ElementHistoryEntryView
		/// </summary>
		public ElementHistoryEntryViewModel ElementHistoryEntryView
		{
			get
			{
				return _elementHistoryEntryView;
			}
			private set
			{
				// The comparison is by reference, so getting the same instance back from
				// GetOrCreate raises no notification. A null value clears the link without setting
				// any parent.
				if ((_elementHistoryEntryView != value))
				{
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null)
					{
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					this.FirePropertyChanged(nameof(this.ElementHistoryEntryView));

				}
			}
		}

		public ProjectHistoryEntryViewModel()
		{
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_elementHistoryEntryView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(ElementHistoryEntryView))
			{
				// Bypasses the property setter, so no ElementHistoryEntryView change is fired. The
				// parent is still set below.
				_elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copying ViewData values to the ViewModel
		/// </summary>
		/// <param name="viewData">ViewData supplying the values to copy</param>
		protected override void CopyFromViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.ProjectHistoryEntryViewData typedViewData = (OrganizationBrowserViewDatas.ProjectHistoryEntryViewData)viewData;

			// A null element in the view data clears the link.
			ElementHistoryEntryView = (typedViewData.ElementHistoryEntryView != null) ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView) : null;
		}

		/// <summary>
		/// List of entity IDs observed by the ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			{
					if (EntityId != null)
					{
						yield return EntityId;
					}
			}
		}


		protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetAdditionalObservedEntityIds()
		{
			// Both checks are needed: with no linked element, or with no revision point on it,
			// nothing is yielded.
			if (ElementHistoryEntryView != null
				&& ElementHistoryEntryView.RevisionPointEntityId != null)
			{
				yield return ElementHistoryEntryView.RevisionPointEntityId;
			}
		}

	}
}
