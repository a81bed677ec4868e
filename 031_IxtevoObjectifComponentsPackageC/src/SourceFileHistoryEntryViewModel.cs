using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// ViewModel class for source file history entry.
    /// </summary>
	[ViewModel(typeof(SourceFileHistoryEntryViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class SourceFileHistoryEntryViewModel : ViewModel
    {
		private ElementHistoryEntryViewModel _elementHistoryEntryView;

		/// <summary>
        ///View about the versions of the referenced file being part of this entry.
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
		{
			get
			{
				return _elementHistoryEntryView;
			}
			private set
			{
				// This is a reference comparison; a different instance carrying equal data still
				// counts as a change and re-parents the new child.
				if (_elementHistoryEntryView != value)
				{
					_elementHistoryEntryView = value;
					if (_elementHistoryEntryView != null)
					{
						// A null child is stored without being re-parented, but the change is
						// still reported so bindings clear.
						_elementHistoryEntryView.SetParentViewModel(this);
					}
					FirePropertyChanged("ElementHistoryEntryView");
				}
			}
		}

        /// <summary>
        /// Gets all direct children (stored in properties) of this view model. 
        /// </summary>
        /// <returns>All direct children.</returns>
        protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			// This may add null when there is no history view; callers walking the children must
			// allow for that.
			list.Add(_elementHistoryEntryView);
			return list;
		}

        /// <summary>
        /// Adds <paramref name="childViewModel"/> as child to <paramref name="propertyName"/> of this view model without knowing
        /// the type of childViewModel or the property.
        /// </summary>
        /// <param name="childViewModel">The <see cref="T:Ixtevo.RiaFramework.RiaViewModel.ViewModel" /> to be added.</param>
        /// <param name="propertyName">The property of this view model where the child is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ElementHistoryEntryView")
			{
				// The field is assigned directly, bypassing the setter, so no change notification
				// fires here; the parent is set below instead.
				_elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

        /// <summary>
        /// Copies all scalar properties from <paramref name="viewData" /> to this viewmodel.
        /// </summary>
        /// <param name="viewData">The ViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
			SourceFileHistoryEntryViewData sourceFileHistoryEntryViewData = (SourceFileHistoryEntryViewData)viewData;
			// GetOrCreate is used so an existing child for the same view data can be reused
			// instead of rebuilt; a null view data clears the child.
			ElementHistoryEntryView = ((sourceFileHistoryEntryViewData.ElementHistoryEntryView != null) ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, sourceFileHistoryEntryViewData.ElementHistoryEntryView) : null);
		}

        /// <summary>
        /// Gets all observed entity ids. 
        /// </summary>
        /// <returns>All observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
