/*
 * Represents one join node in a query tree, holding child joins and query properties in private
 * collections that are exposed read-only and merged into SubElements for hierarchical display.
 * Children arrive through AddChild, CreateItemInQueryProperties or CopyFromViewData, and each gets
 * this join as parent. CopyFromViewData loads the scalar values, then the child collections, then
 * computes the localized display name and, when none is supplied, a join description. Localized
 * strings come from keys of the form "DeclaringTypeFullName|NavigationProperty".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(QueryJoinViewData))]
	public class QueryJoinViewModel : ViewModel
	{
			/// <summary>
			/// The mutable child lists are private; outside code reaches them through the read-only
			/// wrappers made in the constructor.
			/// </summary>
			private readonly ViewModelCollection<QueryJoinViewModel> _queryJoins = new ViewModelCollection<QueryJoinViewModel>();
		private string _navigationProperty;
		private readonly ViewModelCollection<QueryPropertyViewModel> _queryProperties = new ViewModelCollection<QueryPropertyViewModel>();
		private CompositeCollection _subElements;
		private string _targetElementName;
		private string _navigationPath;
		private string _targetElementSemanticName;
		private string _localizedTargetElementSemanticName;
		private EntityId _contextStereoTypeId;
		private string _targetElementFullName;
		private string _declaringTypeFullName;
		private string _contextStereoTypeName;
		/// <summary>
		/// Filled on the first read of LocalizedDisplayNavigationProperty and returned unchanged on
		/// later reads.
		/// </summary>
		private string _localizedDisplayNavigationProperty;
		private string _joinDescription;
		public QueryJoinViewModel()
		{
			// The wrappers must exist before InitSubElements, which places them into the composite
			// collection.
			QueryJoins = new ReadOnlyObservableCollection<QueryJoinViewModel>(_queryJoins);
			QueryProperties = new ReadOnlyObservableCollection<QueryPropertyViewModel>(_queryProperties);
			InitSubElements();
		}

		public CompositeCollection SubElements
		{
			get
			{
				return _subElements;
			}
		}


		private void InitSubElements()
		{
			// Query properties are added before joins, so a bound tree lists a join's properties
			// above its nested joins.
			var collection = new CompositeCollection();
				collection.Add(new CollectionContainer() {Collection = QueryProperties});
	collection.Add(new CollectionContainer() {Collection = QueryJoins});
			_subElements = collection;
		}
		public string NavigationProperty
		{
			get
			{
				return _navigationProperty;
			}
			// Setters here raise change events only; this class derives from ViewModel and does no
			// validation.
			internal set
			{
				if (_navigationProperty == value)
				{
					return;
				}
				
				_navigationProperty = value;
				FirePropertyChanged(nameof(NavigationProperty));
			}
		}
		
		public ReadOnlyObservableCollection<QueryJoinViewModel> QueryJoins { get; private set; }
		
		public ReadOnlyObservableCollection<QueryPropertyViewModel> QueryProperties { get; private set; }
		
		/// <summary>
		/// With localInitialization the property is built and initialized here with this join's
		/// EntityId and this join as parent; otherwise ViewModelService creates it. Either way it
		/// is added with this join as owner.
		/// </summary>
		public QueryPropertyViewModel CreateItemInQueryProperties(bool localInitialization)
		{
			QueryPropertyViewModel createdQueryProperty;
			
			if (localInitialization)
			{
				createdQueryProperty = new QueryPropertyViewModel();
				createdQueryProperty.InitNew(EntityId, this);
			}
			else
			{
				createdQueryProperty = ViewModelService.InitViewModel<QueryPropertyViewModel>(this);
			}
			
			_queryProperties.Add(this, createdQueryProperty);
			
			return createdQueryProperty;
		}
		
		public void RemoveItemFromQueryProperties(QueryPropertyViewModel item)
		{
			_queryProperties.Remove(item);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			// The returned list holds the base children, then joins, then properties.
			List<ViewModel> viewModels = base.GetChildren();
			viewModels.AddRange(_queryJoins);
			viewModels.AddRange(_queryProperties);
			return viewModels;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routing depends on these exact property-name strings; any other name goes to the
			// base class.
			if (propertyName == "QueryJoins")
			{
				_queryJoins.Add((QueryJoinViewModel)childViewModel);
			}
			else if (propertyName == "QueryProperties")
			{
				_queryProperties.Add((QueryPropertyViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			
			// Runs for every branch, including names handled by the base class.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			QueryJoinViewData data = (QueryJoinViewData)viewData;
			NavigationProperty = data.NavigationProperty;
			TargetElementName = data.TargetElementName;
			// The scalar values are loaded first because SetLocalizedDisplayName and
			// SetJoinDescription read them.
			NavigationPath = data.NavigationPath;
			TargetElementSemanticName = data.TargetElementSemanticName;
			ContextStereoTypeId = data.ContextStereoTypeId;
			TargetElementFullName = data.TargetElementFullName;
			DeclaringTypeFullName = data.DeclaringTypeFullName;
			ContextStereoTypeName = data.ContextStereoTypeName;
			JoinDescription = data.JoinDescription;
				_queryJoins.CopyFromViewDataCollection(this, data.QueryJoins);
	_queryProperties.CopyFromViewDataCollection(this, data.QueryProperties);
			SetLocalizedDisplayName();

			FirePropertyChanged("ClassName");

			// A description supplied by the view data is kept; only a null one is computed.
			if (JoinDescription == null)
			{
				SetJoinDescription();
			}
		}

		/// <summary>
		/// Yields the join's own EntityId and its context stereotype id, skipping nulls.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
				if (base.EntityId != null)
				{
					yield return base.EntityId;
				}
	if (ContextStereoTypeId != null)
				{
					yield return ContextStereoTypeId;
				}
												}
		public string TargetElementName
		{
			get
			{
				return _targetElementName;
			}
			internal set
			{
				if (_targetElementName == value)
				{
					return;
				}
				
				_targetElementName = value;
				FirePropertyChanged(nameof(TargetElementName));
			}
		}

		public string NavigationPath
		{
			get
			{
				return _navigationPath;
			}
			internal set
			{
				if (_navigationPath == value)
				{
					return;
				}
				
				_navigationPath = value;
				FirePropertyChanged(nameof(NavigationPath));
			}
		}

		public string TargetElementSemanticName
		{
			get
			{
				return _targetElementSemanticName;
			}
			internal set
			{
				if (_targetElementSemanticName == value)
				{
					return;
				}
				
				_targetElementSemanticName = value;
				FirePropertyChanged(nameof(TargetElementSemanticName));
			}
		}

		public EntityId ContextStereoTypeId
		{
			get
			{
				return _contextStereoTypeId;
			}
			internal set
			{
				EntityId previousValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
				
				if ((previousValue == null && _contextStereoTypeId != null) || (previousValue != null && !previousValue.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged(nameof(ContextStereoTypeId));
				}
			}
		}

		public string DisplayNavigationProperty
		{
			get
			{
				if (ContextStereoTypeId == null)
				{
					return NavigationProperty;
				}
				
				// Example: TargetElementSemanticName "Customer" and NavigationProperty "Buyer"
				// give "Customer (Buyer)".
				return string.Format("{0} ({1})", TargetElementSemanticName, NavigationProperty);
			}
		}

		public string TargetElementFullName
		{
			get
			{
				return _targetElementFullName;
			}
			internal set
			{
				if (_targetElementFullName == value)
				{
					return;
				}
				
				_targetElementFullName = value;
				FirePropertyChanged(nameof(TargetElementFullName));
			}
		}

		public string DeclaringTypeFullName
		{
			get
			{
				return _declaringTypeFullName;
			}
			internal set
			{
				if (_declaringTypeFullName == value)
				{
					return;
				}
				
				_declaringTypeFullName = value;
				FirePropertyChanged(nameof(DeclaringTypeFullName));
			}
		}

		public string ContextStereoTypeName
		{
			get
			{
				return _contextStereoTypeName;
			}
			internal set
			{
				if (_contextStereoTypeName == value)
				{
					return;
				}
				
				_contextStereoTypeName = value;
				FirePropertyChanged(nameof(ContextStereoTypeName));
			}
		}

		/// <summary>
		/// Because of the cache, later changes to NavigationProperty, TargetElementSemanticName or
		/// ContextStereoTypeId leave this value as first computed.
		/// </summary>
		public string LocalizedDisplayNavigationProperty
		{
			get
			{
				if (_localizedDisplayNavigationProperty != null)
				{
					return _localizedDisplayNavigationProperty;
				}

				_localizedDisplayNavigationProperty = GetLocalizedNavigationProperty();

				if (ContextStereoTypeId != null)
				{
					_localizedDisplayNavigationProperty = string.Format("{0} ({1})", TargetElementSemanticName, _localizedDisplayNavigationProperty);
				}

				return _localizedDisplayNavigationProperty;
			}
		}

		public string LocalizedDisplayName { get; private set; }

		/// <summary>
		/// Chooses the leading name by precedence: ContextStereoTypeName when non-empty, else the
		/// localized TargetElementFullName when non-blank, else TargetElementSemanticName; the
		/// localized navigation property goes in parentheses.
		/// </summary>
		private void SetLocalizedDisplayName()
		{
			string localizedNavigationProperty = GetLocalizedNavigationProperty();
			string localizedName = TargetElementSemanticName;

			if (!string.IsNullOrEmpty(ContextStereoTypeName))
			{
				localizedName = ContextStereoTypeName;
				LocalizedDisplayName = string.Format("{0} ({1})", localizedName, localizedNavigationProperty);
				return;
			}

			if (!string.IsNullOrWhiteSpace(TargetElementFullName))
			{
				localizedName = TargetElementFullName.GetLocalizedString(TargetElementFullName);
				LocalizedDisplayName = string.Format("{0} ({1})", localizedName, localizedNavigationProperty);
			}

			LocalizedDisplayName = string.Format("{0} ({1})", localizedName, localizedNavigationProperty);
		}

	    /// <summary>
	    /// Translates only when both DeclaringTypeFullName and NavigationProperty are non-blank;
	    /// otherwise returns NavigationProperty as it is.
	    /// </summary>
	    private string GetLocalizedNavigationProperty()
	    {
		    string localizedNavigationProperty = NavigationProperty;

		    if (!string.IsNullOrWhiteSpace(DeclaringTypeFullName) && !string.IsNullOrWhiteSpace(NavigationProperty))
		    {
			    localizedNavigationProperty = string.Format("{0}|{1}", DeclaringTypeFullName, NavigationProperty).GetLocalizedString(localizedNavigationProperty);
		    }

		    return localizedNavigationProperty;
	    }
		public string JoinDescription
		{
			get
			{
				return _joinDescription;
			}
			internal set
			{
				if (_joinDescription == value)
				{
					return;
				}
				
				_joinDescription = value;
				FirePropertyChanged(nameof(JoinDescription));
			}
		}
		
		private void SetJoinDescription()
		{
			if (!string.IsNullOrWhiteSpace(TargetElementFullName))
		    {
		        // Looks up "DeclaringTypeFullName|NavigationProperty|Description", passing
		        // TargetElementName as the second argument.
		        JoinDescription = string.Format("{0}|{1}|Description", DeclaringTypeFullName, NavigationProperty).GetLocalizedString(TargetElementName);
		        
				// A result equal to TargetElementName counts as no description and is stored as
				// null.
				if (JoinDescription == TargetElementName)
				{
					JoinDescription = null;
				}
		    }
		    else
		    {
		        JoinDescription = null;
		    }
		}
	}
}
