/*
 * Backs a dialog that lists query types for one context element and keeps the chosen entry in
 * SelectedElement. The list items are DetailQueryTypeViewModel children. They come from view data
 * through CopyFromViewData, from child handling through AddChild, or from
 * CreateItemInAvailableDetailQueryTypes, and callers see them through a read-only wrapper.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(QueryTypeSelectionDialogData))]
	public class QueryTypeSelectionDialogModel : ViewModel
	{
		#region Members

		private string _contextElementName;
		/// <summary>
		/// Private backing list; outside code changes it only through the Create/Remove methods or
		/// child handling.
		/// </summary>
		private readonly ViewModelCollection<DetailQueryTypeViewModel> _availableDetailQueryTypes = new ViewModelCollection<DetailQueryTypeViewModel>();

		#endregion

		#region Constructor

		public QueryTypeSelectionDialogModel()
		{
			// A live read-only view, so items added later appear without reassigning the property.
			AvailableDetailQueryTypes = new ReadOnlyObservableCollection<DetailQueryTypeViewModel>(_availableDetailQueryTypes);
		}

		#endregion

		#region Properties

		public string ContextElementName
		{
			get
			{
				return _contextElementName;
			}
			internal set
			{
				if (_contextElementName != value)
				{
					_contextElementName = value;
					FirePropertyChanged("ContextElementName");
				}
			}
		}

		#region Child Handling

		/// <summary>
		/// Children are those from the base followed by every available query type.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_availableDetailQueryTypes);
			return result;
		}

		/// <summary>
		/// Only the "AvailableDetailQueryTypes" name is handled here, and other names go to the
		/// base. Every child, whatever path it takes, gets this as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "AvailableDetailQueryTypes":
					_availableDetailQueryTypes.Add((DetailQueryTypeViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		/// <summary>
		/// The collection copy uses this as owner so the resulting items belong to this dialog.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (QueryTypeSelectionDialogData)viewData;
			ContextElementName = typedViewData.ContextElementName;
			_availableDetailQueryTypes.CopyFromViewDataCollection(this, typedViewData.AvailableDetailQueryTypes);
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only the dialog's own id is observed, and only when it is not null.
			if (EntityId != null) { yield return EntityId; }
		}


		#region Collection AvailableDetailQueryTypes

		public ReadOnlyObservableCollection<DetailQueryTypeViewModel> AvailableDetailQueryTypes{ get; private set; }


		/// <summary>
		/// Local initialization builds the item and calls InitNew with this EntityId and itself;
		/// otherwise ViewModelService creates it. The item is then added with this as owner.
		/// </summary>
		public DetailQueryTypeViewModel CreateItemInAvailableDetailQueryTypes(bool localInitialization)
		{
			DetailQueryTypeViewModel itemViewModel;

			if (localInitialization)
			{
				itemViewModel = new DetailQueryTypeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<DetailQueryTypeViewModel>(this);
			}

			_availableDetailQueryTypes.Add(this, itemViewModel);

			return itemViewModel;
		}

		public void RemoveItemFromAvailableDetailQueryTypes(DetailQueryTypeViewModel item)
		{
			_availableDetailQueryTypes.Remove(item);
		}

		#endregion
		#region Scalar Object SelectedElement

		/// <summary>
		/// A plain property with no change event. It is not among the children and is not filled
		/// from view data, so the view must set it.
		/// </summary>
		public DetailQueryTypeViewModel SelectedElement { get; set; }

		#endregion

		#endregion
	}
}
