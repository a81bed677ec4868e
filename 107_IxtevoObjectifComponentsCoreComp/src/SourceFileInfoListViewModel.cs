/*
 * Holds an ordered, observable list of SourceFileInfoViewModel children and keeps it in step with
 * a SourceFileInfoListViewData. Items enter in three ways: through
 * CreateItemInSourceFileInfoViews, through AddChild when a child is attached by property name, or
 * in bulk through CopyFromViewData. GetChildren and CopyToViewData read the same backing
 * collection back out. Outside code sees the items only through the read-only SourceFileInfoViews
 * wrapper, so adding and removing goes through this class.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SourceFileInfoListViewData))]
	public class SourceFileInfoListViewModel : ValidatingViewModel
	{
        /// <summary>
        /// Backing store for the list. It is readonly, so the wrapper built in the constructor
        /// keeps wrapping this same instance for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<SourceFileInfoViewModel> _sourceFileInfoViews = new ViewModelCollection<SourceFileInfoViewModel>();

	
		public SourceFileInfoListViewModel() 
		{
			// ReadOnlyObservableCollection wraps the backing collection rather than copying it, so
			// later adds and removes show up here and raise collection-changed events.
			SourceFileInfoViews = new ReadOnlyObservableCollection<SourceFileInfoViewModel>(_sourceFileInfoViews);

		}

        public ReadOnlyObservableCollection<SourceFileInfoViewModel> SourceFileInfoViews { get; private set; }

        public SourceFileInfoViewModel CreateItemInSourceFileInfoViews(bool localInitialization)
		{
            SourceFileInfoViewModel item;

            // With localInitialization the item is built here and given this view model's EntityId
            // and itself through InitNew. Otherwise ViewModelService creates it with this view
            // model, 0 and null as arguments.
            if (localInitialization)
            {
                item = new SourceFileInfoViewModel();
                item.InitNew(EntityId, this);
			}
            else
            {
                item = ViewModelService.InitViewModel<SourceFileInfoViewModel>(this, 0, null);
            }
			_sourceFileInfoViews.Add(this, item);

			return item;
		}

        public void RemoveItemFromSourceFileInfoViews(SourceFileInfoViewModel item)
		{
			_sourceFileInfoViews.Remove(item);
		}				

	
		protected override void Validate()
		{
			ValidateSourceFileInfoViews();
		}


		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_sourceFileInfoViews.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The string must match the public property name. Any other name goes to the base
			// class, but the parent link below is set in both cases.
			if (propertyName == "SourceFileInfoViews")
			{
				_sourceFileInfoViews.Add((SourceFileInfoViewModel)childViewModel);
			}
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}
	
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if a ViewData of another type is passed.
			SourceFileInfoListViewData vd = (SourceFileInfoListViewData)viewData;
			_sourceFileInfoViews.CopyFromViewDataCollection(this, vd.SourceFileInfoViews);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			SourceFileInfoListViewData vd = (SourceFileInfoListViewData)viewData;
			// Replaces the view data's collection with one built from the current items, rather
			// than merging into it.
			vd.SourceFileInfoViews = _sourceFileInfoViews.GetViewDataCollection<SourceFileInfoViewData>();
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing while EntityId is null, and otherwise exactly that one id.
			if (EntityId != null)


			{
				yield return EntityId;
			}
		}

	
		private void ValidateSourceFileInfoViews()
		{
			string errorResult = null;
			SetValidationError("SourceFileInfoViews", errorResult);           		
		}
	}
}
