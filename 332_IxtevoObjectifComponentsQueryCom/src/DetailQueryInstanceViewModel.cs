/*
 * Holds the editable state of a query instance: its query type id, where-condition text,
 * context-menu configuration, a list of property children, a list of SQL filter fragment children
 * and one property-selection child. CopyFromViewData fills all of these from
 * DetailQueryInstanceViewData. When a selection child arrives, it subscribes to that child's state
 * changes, sets up each property's date/time format against it and rebuilds AdditionalConditions
 * from the fragments. The setters for the type id, where conditions, context menu and selection
 * child run Validate before raising change events. CopyToViewData writes the type id, where
 * conditions, context menu and properties back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(DetailQueryInstanceViewData))]
	public class DetailQueryInstanceViewModel : ValidatingViewModel
	{
		#region Members
		
		private string _queryTypeName;
		private EntityId _queryTypeId;

		/// <summary>
		/// Built once in the constructor and wraps only QueryProperties, so binders see property
		/// items through one composite list.
		/// </summary>
		private ObservableCompositeList _subElements;
		private string _whereConditions;
		private QueryTypePropertySelectionViewModel _queryTypePropertySelectionView;
		/// <summary>
		/// Replaced by CopyFromViewData with one entry per filter fragment, made of three fragment
		/// fields joined by '|'; fragments "A", "B", "C" give "A|B|C".
		/// </summary>
		private List<string> _additionalConditions = new List<string>();
		private string _contextMenuConfiguration;
		/// <summary>
		/// Private backing lists; callers only get read-only wrappers and change them through the
		/// Create/Remove methods or child handling.
		/// </summary>
		private readonly ViewModelCollection<QueryInstancePropertyViewModel> _queryProperties = new ViewModelCollection<QueryInstancePropertyViewModel>();
		private readonly ViewModelCollection<SqlFilterFragmentViewModel> _sqlFilterFragments = new ViewModelCollection<SqlFilterFragmentViewModel>();

		#endregion

		#region Constructor

		public DetailQueryInstanceViewModel()
		{
			// Both wrappers are live views over the private lists, so items added later by Create,
			// AddChild or CopyFromViewData show up in them.
			QueryProperties = new ReadOnlyObservableCollection<QueryInstancePropertyViewModel>(_queryProperties);
			SqlFilterFragments = new ReadOnlyObservableCollection<SqlFilterFragmentViewModel>(_sqlFilterFragments);
		    InitSubElements();
		    // Only the property list is passed for observation; the filter fragments are not.
		    ObserveChildren(_queryProperties);
		}
		#endregion

		#region Properties
		public string QueryTypeName
		{
			get { return _queryTypeName; }
			internal set
			{
				if (_queryTypeName != value)
				{
					_queryTypeName = value;
					FirePropertyChanged("QueryTypeName");
				}
			}
		}

		public EntityId QueryTypeId
		{
			get
			{
				return _queryTypeId;
			}
			// Validate runs on every assignment, even an unchanged one. The change event fires
			// only when the id really differs with versions ignored: null to an id fires, while
			// the same id with another version stays silent.
			set
			{
				var oldValue = _queryTypeId;
				_queryTypeId = value; Validate();
				if ((oldValue == null && _queryTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryTypeId)))
				{
					FirePropertyChanged("QueryTypeId");
				}
			}
		}

		#region Collection QueryProperties

		public ReadOnlyObservableCollection<QueryInstancePropertyViewModel> QueryProperties{ get; private set; }


		/// <summary>
		/// Local initialization builds the item here and calls InitNew with this view model's
		/// EntityId and itself as parent; otherwise ViewModelService creates it. Either way the
		/// item is added with this as owner and returned to the caller.
		/// </summary>
		public QueryInstancePropertyViewModel CreateItemInQueryProperties(bool localInitialization)
		{
			QueryInstancePropertyViewModel itemViewModel;

			if (localInitialization)
			{
				itemViewModel = new QueryInstancePropertyViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<QueryInstancePropertyViewModel>(this);
			}

			_queryProperties.Add(this, itemViewModel);

			return itemViewModel;
		}

		public void RemoveItemFromQueryProperties(QueryInstancePropertyViewModel item)
		{
			_queryProperties.Remove(item);
		}

		#endregion

		/// <summary>
		/// Runs every per-property check in a fixed order; the setters call it, so one assignment
		/// refreshes the errors of all properties.
		/// </summary>
		protected override void Validate()
		{
			ValidateQueryTypeName();
			ValidateQueryTypeId();
			ValidateQueryProperties();
			ValidateWhereConditions();
			ValidateQueryTypePropertySelectionView();
			ValidateSqlFilterFragments();
			ValidateContextMenuConfiguration();
		}


		/// <summary>
		/// Passes a null error, so QueryTypeName counts as valid after each Validate pass.
		/// </summary>
		private void ValidateQueryTypeName()
		{
			string error = null;
			SetValidationError("QueryTypeName", error);
		}

		private void ValidateQueryTypeId()
		{
			string error = null;
			SetValidationError("QueryTypeId", error);
		}

		#region Child Handling

		/// <summary>
		/// Children come in this order: those from the base, then the properties, then the
		/// selection child, then the filter fragments.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_queryProperties);
            result.Add(_queryTypePropertySelectionView);
            result.AddRange(_sqlFilterFragments);
			return result;
		}

		/// <summary>
		/// Routes a child to its slot by property name and hands unknown names to the base. Every
		/// path, including the default one, then sets this as the child's parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "QueryProperties":
					_queryProperties.Add((QueryInstancePropertyViewModel)childViewModel);
					break;
				case "QueryTypePropertySelectionView":
					_queryTypePropertySelectionView = (QueryTypePropertySelectionViewModel)childViewModel;
					break;
				case "SqlFilterFragments":
					_sqlFilterFragments.Add((SqlFilterFragmentViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		/// <summary>
		/// The order matters here. Properties are copied before the selection child because
		/// InitPropertyDateSelection reads both, and fragments are copied before
		/// AdditionalConditions is built from them.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (DetailQueryInstanceViewData)viewData;
			QueryTypeName = typedViewData.QueryTypeName;
			QueryTypeId = typedViewData.QueryTypeId;
			WhereConditions = typedViewData.WhereConditions;
			ContextMenuConfiguration = typedViewData.ContextMenuConfiguration;
			_queryProperties.CopyFromViewDataCollection(this, typedViewData.QueryProperties);
			// Null view data clears the selection child. Otherwise ViewModelFactory.GetOrCreate
			// resolves a view model with this as owner, and the setter makes it a child.
			QueryTypePropertySelectionView = (typedViewData.QueryTypePropertySelectionView != null ? ViewModelFactory.GetOrCreate<QueryTypePropertySelectionViewModel>(this, typedViewData.QueryTypePropertySelectionView) : null);
			_sqlFilterFragments.CopyFromViewDataCollection(this, typedViewData.SqlFilterFragments);
            if (_queryTypePropertySelectionView != null)
			{
				// Removing the handler first stops repeated loads from subscribing twice; in C#,
				// removing a handler that was never added does nothing.
				_queryTypePropertySelectionView.PropertyChanged -= QueryTypePropertySelectionView_PropertyChanged;
				_queryTypePropertySelectionView.PropertyChanged += QueryTypePropertySelectionView_PropertyChanged;

				InitPropertyDateSelection();

				// A fresh list on each load keeps entries from piling up. Without a selection
				// child this block is skipped and the earlier list stays as it was.
				_additionalConditions = new List<string>();
				foreach (var sqlFilterFragmentViewModel in _sqlFilterFragments)
				{
					_additionalConditions.Add($"{sqlFilterFragmentViewModel.ConditionTypeName}|{sqlFilterFragmentViewModel.BuilderTypeFullName}|{sqlFilterFragmentViewModel.SessionContextTypeName}");
				}
                // AdditionalConditions has no setter, so the change is announced here by hand.
                FirePropertyChanged("AdditionalConditions");
			}
		}

		/// <summary>
		/// Writes the editable values back. QueryTypeName, the selection child and the filter
		/// fragments are not written here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var typedViewData = (DetailQueryInstanceViewData)viewData;
			typedViewData.QueryTypeId = QueryTypeId;
			typedViewData.WhereConditions = WhereConditions;
			typedViewData.ContextMenuConfiguration = ContextMenuConfiguration;
			typedViewData.QueryProperties = _queryProperties.GetViewDataCollection<QueryInstancePropertyViewData>();
		}
		
		/// <summary>
		/// Skips null ids, so it yields zero, one or two ids, the own id first.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) { yield return EntityId; }
			if (QueryTypeId != null) { yield return QueryTypeId; }
		}


		/// <summary>
		/// Switching the type drops every property and sets the where conditions to an empty
		/// string. Coming from null, this still raises WhereConditions because null differs from
		/// "".
		/// </summary>
		internal void SetQueryTypeAndResetProperties(EntityId queryTypeId)
		{
			QueryTypeId = queryTypeId;
			_queryProperties.Clear();
			WhereConditions = string.Empty;
		}

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(QueryProperties);
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }


        #region Scalar Property WhereConditions

        /// <summary>
        /// Validation and the event happen only when the text really changes, by ordinal string
        /// comparison.
        /// </summary>
        public string WhereConditions
		{
			get
			{
				return _whereConditions;
			}
			set
			{
				if (_whereConditions != value)
				{
					_whereConditions = value; Validate();
					FirePropertyChanged("WhereConditions");;
				}
			}
		}

		private void ValidateWhereConditions()
		{
			string error = null;
			SetValidationError("WhereConditions", error);
		}
		#endregion

		#region Scalar Property QueryTypePropertySelectionView
		/// <summary>
		/// Only moves the state-change subscription from the old child to the new one. Unlike the
		/// property setter, it sets no parent, runs no validation and raises no event.
		/// </summary>
		internal void SetQueryTypePropertySelectionView(QueryTypePropertySelectionViewModel queryTypePropertySelectionView)
		{
			if (_queryTypePropertySelectionView != null)
			{
				_queryTypePropertySelectionView.PropertyChanged -= QueryTypePropertySelectionView_PropertyChanged;
			}
			_queryTypePropertySelectionView = queryTypePropertySelectionView;
			if (_queryTypePropertySelectionView != null)
			{
				_queryTypePropertySelectionView.PropertyChanged += QueryTypePropertySelectionView_PropertyChanged;
			}
		}

		/// <summary>
		/// Forwards only the step into Synchronized, so the UI re-reads
		/// QueryTypePropertySelectionViewModelState. It reads the current child, not the sender.
		/// </summary>
		private void QueryTypePropertySelectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ViewModelState" && QueryTypePropertySelectionView.ViewModelState == ViewModelState.Synchronized)
			{
				FirePropertyChanged("QueryTypePropertySelectionViewModelState");
			}
		}

		public QueryTypePropertySelectionViewModel QueryTypePropertySelectionView
		{
			get
			{
				return _queryTypePropertySelectionView;
			}
			// Sets the parent, validates and notifies, but leaves the event subscription to
			// CopyFromViewData or SetQueryTypePropertySelectionView.
			set
			{
				if (_queryTypePropertySelectionView != value)
				{
					_queryTypePropertySelectionView = value;
					if (_queryTypePropertySelectionView != null)
					{
						_queryTypePropertySelectionView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("QueryTypePropertySelectionView");
				}
			}
		}

		private void ValidateQueryTypePropertySelectionView()
		{
			string error = null;
			SetValidationError("QueryTypePropertySelectionView", error);
		}

		/// <summary>
		/// Convenience property to be used on UI
		/// </summary>
		public ViewModelState QueryTypePropertySelectionViewModelState
		{
			get
			{
				// Without a selection child, UnInitialized is reported.
				return QueryTypePropertySelectionView != null ? QueryTypePropertySelectionView.ViewModelState : ViewModelState.UnInitialized;
			}
		}

		#endregion

		#region Collection SqlFilterFragments

		public ReadOnlyObservableCollection<SqlFilterFragmentViewModel> SqlFilterFragments{ get; private set; }


		/// <summary>
		/// Works the same way as CreateItemInQueryProperties, for filter fragments.
		/// </summary>
		public SqlFilterFragmentViewModel CreateItemInSqlFilterFragments(bool localInitialization)
		{
			SqlFilterFragmentViewModel itemViewModel;

			if (localInitialization)
			{
				itemViewModel = new SqlFilterFragmentViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<SqlFilterFragmentViewModel>(this);
			}

			_sqlFilterFragments.Add(this, itemViewModel);

			return itemViewModel;
		}

		public void RemoveItemFromSqlFilterFragments(SqlFilterFragmentViewModel item)
		{
			_sqlFilterFragments.Remove(item);
		}

		#endregion

		public IEnumerable<string> AdditionalConditions
		{
			// Returns the live list, so later loads replace the object the caller holds rather
			// than changing it.
			get { return _additionalConditions; }
		}

		private void ValidateQueryProperties()
		{
			string error = null;
			SetValidationError("QueryProperties", error);
		}

		private void ValidateSqlFilterFragments()
		{
			string error = null;
			SetValidationError("SqlFilterFragments", error);
		}

		/// <summary>
		/// For each property, QueryPropertyMerger finds its definition in the selection child. That
		/// definition and the flags true and false then set up the property's date/time format.
		/// </summary>
		private void InitPropertyDateSelection()
		{
			foreach (var queryPropertyVM in QueryProperties)
			{
				var queryPropertyDef = QueryPropertyMerger.GetQueryPropertyForQueryInstanceProperty(queryPropertyVM, QueryTypePropertySelectionView);
				queryPropertyVM.InitDateTimeFormat(queryPropertyDef, true, false);
			}
		}

		#region Scalar Property ContextMenuConfiguration
		public string ContextMenuConfiguration
		{
			get
			{
				return _contextMenuConfiguration;
			}
			set
			{
				// Validation and the event happen only on a real change of the text.
				if (_contextMenuConfiguration != value)
				{
					_contextMenuConfiguration = value; Validate();
					FirePropertyChanged("ContextMenuConfiguration");					
				}
			}
		}

		private void ValidateContextMenuConfiguration()
		{
			string error = null;
			SetValidationError("ContextMenuConfiguration", error);
		}
		#endregion
		#endregion

	}
}
