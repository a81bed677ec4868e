/*
 * Keeps an observable list of SyntaxTreeViewModel children and synchronizes it with a
 * SyntaxTreeListViewData. New entries come from CreateItemInSyntaxTreeViews, from AddChild during
 * attachment by property name, or from CopyFromViewData. GetChildren hands them to the base
 * class's child list, and CopyToViewData rebuilds the view data's collection from them. Readers
 * get the read-only SyntaxTreeViews wrapper, which reflects every change to the private
 * collection.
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
	[ViewModel(typeof(SyntaxTreeListViewData))]
	public class SyntaxTreeListViewModel : ValidatingViewModel
	{
        /// <summary>
        /// Readonly, so the wrapper created in the constructor stays bound to this one instance.
        /// </summary>
        private readonly ViewModelCollection<SyntaxTreeViewModel> _syntaxTreeViews = new ViewModelCollection<SyntaxTreeViewModel>();

	
		public SyntaxTreeListViewModel() 
		{
			SyntaxTreeViews = new ReadOnlyObservableCollection<SyntaxTreeViewModel>(_syntaxTreeViews);

		}

        public ReadOnlyObservableCollection<SyntaxTreeViewModel> SyntaxTreeViews { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is constructed directly and initialized with
        /// this view model's EntityId and itself as parent. When it is false, ViewModelService
        /// builds it from this, 0 and null.
        /// </summary>
        public SyntaxTreeViewModel CreateItemInSyntaxTreeViews(bool localInitialization)
		{
            SyntaxTreeViewModel item;

            if (localInitialization)
            {
                item = new SyntaxTreeViewModel();
                item.InitNew(EntityId, this);
			}
            else
            {
                item = ViewModelService.InitViewModel<SyntaxTreeViewModel>(this, 0, null);
            }
			_syntaxTreeViews.Add(this, item);

			return item;
		}

        /// <summary>
        /// Removing from the backing collection also removes the item from the SyntaxTreeViews
        /// wrapper.
        /// </summary>
        public void RemoveItemFromSyntaxTreeViews(SyntaxTreeViewModel item)
		{
			_syntaxTreeViews.Remove(item);
		}				

	
		protected override void Validate()
		{
			ValidateSyntaxTreeViews();
		}


		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The base class's children come first, then every syntax tree item in list order.
			children.AddRange(_syntaxTreeViews.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the exact name SyntaxTreeViews lands in this list. The parent link below is set
			// whichever branch runs.
			if (propertyName == "SyntaxTreeViews")
			{
				_syntaxTreeViews.Add((SyntaxTreeViewModel)childViewModel);
			}
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}
	
		protected override void CopyFromViewData(ViewData viewData)
		{
			SyntaxTreeListViewData vd = (SyntaxTreeListViewData)viewData;
			_syntaxTreeViews.CopyFromViewDataCollection(this, vd.SyntaxTreeViews);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			SyntaxTreeListViewData vd = (SyntaxTreeListViewData)viewData;
			// The view data receives a new collection built from the items, replacing whatever it
			// held before.
			vd.SyntaxTreeViews = _syntaxTreeViews.GetViewDataCollection<SyntaxTreeViewData>();
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields no id while EntityId is null, otherwise only EntityId.
			if (EntityId != null)


			{
				yield return EntityId;
			}
		}

	
		private void ValidateSyntaxTreeViews()
		{
			string errorResult = null;
			SetValidationError("SyntaxTreeViews", errorResult);           		
		}
	}
}
