using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Viewmodel for the ViewData <see cref="FormReferenceViewData"/>.
	/// </summary>
	[ViewModel(typeof(FormReferenceViewData))]
	public class FormReferenceViewModel : ValidatingViewModel
	{
		private string _controlName;

		#region ControlName Property

		/// <summary>
		/// Provides access to the name of the control.
		/// </summary>
		public string ControlName
		{
			get { return _controlName; }
			set
			{
				if (_controlName != value)
				{
					string oldValue = _controlName;
					_controlName = value;

					Validate();
					FirePropertyChanged("ControlName");
				}
			}
		}

		#endregion

		private string _queryInstanceName;

		#region QueryInstanceName Property

		/// <summary>
		/// Provides access to the name of the <i>query instance</i>.
		/// </summary>
		public string QueryInstanceName
		{
			get { return _queryInstanceName; }
			internal set
			{
				if (_queryInstanceName != value)
				{
					_queryInstanceName = value;

					FirePropertyChanged("QueryInstanceName");
				}
			}
		}

		#endregion

		private EntityId _queryInstanceId;

		#region QueryInstanceId Property

		/// <summary>
		/// Provides access to the id of the <i>query instance</i>.
		/// </summary>
		public EntityId QueryInstanceId 
		{
			get
			{
				return _queryInstanceId;
			}
			internal set
			{
				EntityId oldValue = _queryInstanceId;
				_queryInstanceId = value;

				// QueryInstanceId is compared with EqualsIgnoreVersion, so a new id that differs
				// only in version raises no change event, though the stored reference is still
				// replaced. Setting null over a non-null id does raise it.
				if (oldValue == null && _queryInstanceId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId))
				{
					FirePropertyChanged("QueryInstanceId");
				}
			}
		}

		#endregion

		#region QueryProperties Collection

		/// <summary>
		/// The query properties of the query instance holding the query instance id as a read only collection.
		/// </summary>
		public ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel> QueryProperties { get; private set; }

		/// <summary>
		/// The query properties of the query instance holding the query instance id.
		/// </summary>
		private ViewModelCollection<QueryInstanceQueryPropertyViewModel> _queryProperties = new ViewModelCollection<QueryInstanceQueryPropertyViewModel>();

		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormReferenceViewModel"/> class.
		/// </summary>
		public FormReferenceViewModel()
		{
			QueryProperties = new ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel>(_queryProperties);
			// SelectedQueryName has no setter of its own, so it is announced here whenever one of
			// the two names it is derived from changes.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(QueryInstanceName) ||
					e.PropertyName == nameof(HierarchicalQueryName))
				{
					// Raised after the source property has already been stored, so listeners
					// reading SelectedQueryName see the new value.
					FirePropertyChanged(nameof(SelectedQueryName));
				}
			};

			// With ViewModelCollection no PropertyChanged event is fired for the collection
			// property QueryProperties, but the PropertyChanged event is fired for each item in the collection.
			ObserveChildren(_queryProperties);
		}

		/// <summary>
		/// Performs a check for wellformedness of this viewmodel.
		/// </summary>
		protected override void Validate()
		{
			ValidateControlName();
			ValidateQueryInstanceName();
			ValidateQueryInstanceId();
			ValidateQueryProperties();
			ValidateFormId();
			ValidateReferenceKind();
			ValidateHierarchicalQueryName();
			ValidateHierarchicalQueryId();
			ValidateQueryContextEntityTypeFullName();
			ValidateQueryContextEntityStereoTypeHierarchy();
		}

		private void ValidateControlName()
		{
			string error = null;
			SetValidationError("ControlName", error);
		}

		private void ValidateQueryInstanceName()
		{
			string error = null;
			SetValidationError("QueryInstanceName", error);
		}

		private void ValidateQueryInstanceId()
		{
			string error = null;
			SetValidationError("QueryInstanceId", error);
		}

		private void ValidateQueryProperties()
		{
			string error = null;
			SetValidationError("QueryProperties", error);
		}

		/// <summary>
		/// Gets all child view models of the current view model.
		/// </summary>
		/// <returns>A list of child view models, may be empty.</returns>
		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			// The query property children are appended after the base children, so callers walking
			// the tree see them last.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_queryProperties.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Adds a child by its property name.
		/// </summary>
		/// <param name="childViewModel">The child viewmodel to add.</param>
		/// <param name="propertyName">The property name where the child viewmodel belongs to.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(QueryProperties))
			{
				// The cast throws if a child of another type is registered under QueryProperties.
				_queryProperties.Add((QueryInstanceQueryPropertyViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set for every child, whichever collection received it.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Fills the view model with the given ViewData.
		/// </summary>
		/// <param name="viewData">The ViewData create the view model with.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			FormReferenceViewData formReferenceViewData = (FormReferenceViewData)viewData;

			ControlName = formReferenceViewData.ControlName;
			QueryInstanceName = formReferenceViewData.QueryInstanceName;
			// The query and hierarchical ids and names go through internal setters, which raise
			// change events but do not run Validate.
			QueryInstanceId = formReferenceViewData.QueryInstanceId;
			FormId = formReferenceViewData.FormId;
			ReferenceKind = formReferenceViewData.ReferenceKind;
			HierarchicalQueryName = formReferenceViewData.HierarchicalQueryName;
			HierarchicalQueryId = formReferenceViewData.HierarchicalQueryId;
			QueryContextEntityTypeFullName = formReferenceViewData.QueryContextEntityTypeFullName;
			QueryContextEntityStereoTypeHierarchy = formReferenceViewData.QueryContextEntityStereoTypeHierarchy;

			// The collection is filled last, after all scalar properties, so its items are copied
			// with the parent's scalar values already in place.
			_queryProperties.CopyFromViewDataCollection(this, formReferenceViewData.QueryProperties);
		}

		/// <summary>
		/// Fills the given ViewData with data from this ViewModel.
		/// </summary>
		/// <param name="viewData">The ViewData to copy data into.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			FormReferenceViewData formReferenceViewData = (FormReferenceViewData)viewData;

			// Only the control name, form id, reference kind and the two ids are written back.
			// Names, context entity values and query properties are not copied to the ViewData
			// here.
			formReferenceViewData.ControlName = ControlName;
			formReferenceViewData.FormId = FormId;
			formReferenceViewData.ReferenceKind = ReferenceKind;
			formReferenceViewData.QueryInstanceId = QueryInstanceId;
			formReferenceViewData.HierarchicalQueryId = HierarchicalQueryId;
		}

		/// <summary>
		/// Determines all entity ids to observe.
		/// </summary>
		/// <returns>All entities to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Each id is yielded only when it is non-null, so the sequence may be empty. It holds
			// at most this entity, the query instance, the form and the hierarchical query.
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (QueryInstanceId != null)
			{
				yield return QueryInstanceId;
			}

			if (FormId != null)
			{
				yield return FormId;
			}

			if (HierarchicalQueryId != null)
			{
				yield return HierarchicalQueryId;
			}
		}

		#region FormId Property

		private EntityId _formId;

		/// <summary>
		/// Provides access to the id of the referenced form.
		/// </summary>
		public EntityId FormId
		{
			get { return _formId; }
			set
			{
				EntityId oldValue = _formId;
				_formId = value;

				// Validate runs on every assignment, even when the id is unchanged. The change
				// event is still gated on EqualsIgnoreVersion.
				Validate();

				if (oldValue == null && _formId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_formId))
				{
					FirePropertyChanged("FormId");
				}
			}
		}

		/// <summary>
		/// Perfom a validation of the FormId.
		/// </summary>
		private void ValidateFormId()
		{
			string error = null;
			SetValidationError("FormId", error);
		}

		#endregion

		/// <summary>
		/// Sets a new query properties collection.
		/// </summary>
		/// <param name="queryProperties"></param>
		internal void SetQueryProperties(IEnumerable<QueryInstanceQueryPropertyViewModel> queryProperties)
		{
			// The collection is cleared first, so the result holds exactly the given items and
			// earlier ones are dropped. A null argument throws after the clear, which leaves the
			// collection empty.
			_queryProperties.Clear();
			
			foreach (QueryInstanceQueryPropertyViewModel queryProperty in queryProperties)
			{
				_queryProperties.Add(queryProperty);
			}
		}

		/// <summary>
		/// Adds a query.
		/// </summary>
		/// <param name="queryProperty"></param>
		public void AddQueryProperty(QueryInstanceQueryPropertyViewModel queryProperty)
		{
			// Unlike AddChild, this does not set the parent view model of the added item.
			_queryProperties.Add(queryProperty);
		}

		/// <summary>
		/// Raises the FirePropertyChanged for QueryProperties
		/// </summary>
		public void FireQueryPropertiesChanged()
		{
			// The owned collection raises no PropertyChanged for QueryProperties itself, so
			// callers use this method to announce it.
			FirePropertyChanged("QueryProperties");
		}

		/// <summary>
		/// Set the name of the <i>query instance</i>
		/// </summary>
		/// <param name="queryInstanceName">The name of the query instance</param>
		public void SetQueryInstanceName(string queryInstanceName)
		{
			QueryInstanceName = queryInstanceName;
		}

		#region ReferenceKind Prtoperty

		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormReferenceKind _referenceKind;

		/// <summary>
		/// Provides access to the kind of form reference.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormReferenceKind ReferenceKind
		{
			get { return _referenceKind; }
			set
			{
				if (_referenceKind != value)
				{
					Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormReferenceKind oldValue = _referenceKind;
					_referenceKind = value;

					Validate();
					FirePropertyChanged("ReferenceKind");
				}
			}
		}

		/// <summary>
		/// Perform a validation of the ReferenceKind.
		/// </summary>
		private void ValidateReferenceKind()
		{
			string error = null;
			SetValidationError("ReferenceKind", error);
		}

		#endregion

		#region HierarchicalQueryName Property

		private string _hierarchicalQueryName;

		/// <summary>
		/// Provides access to the name of the hierarchical query.
		/// </summary>
		public string HierarchicalQueryName
		{
			get { return _hierarchicalQueryName; }
			internal set
			{
				if (_hierarchicalQueryName != value)
				{
					_hierarchicalQueryName = value;

					FirePropertyChanged("HierarchicalQueryName");
				}
			}
		}

		#endregion

		#region HierarchicalQueryId Property

		private EntityId _hierarchicalQueryId;

		/// <summary>
		/// Provides access to the id of the hierarchical query.
		/// </summary>
		public EntityId HierarchicalQueryId
		{
			get
			{
				return _hierarchicalQueryId;
			}
			internal set
			{
				EntityId oldValue = _hierarchicalQueryId;
				_hierarchicalQueryId = value;

				if (oldValue == null && _hierarchicalQueryId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_hierarchicalQueryId))
				{
					FirePropertyChanged("HierarchicalQueryId");
				}
			}
		}

		#endregion

		/// <summary>
		/// Perfom a validation of the HierarchicalQueryName.
		/// </summary>
		private void ValidateHierarchicalQueryName()
		{
			string error = null;
			SetValidationError("HierarchicalQueryName", error);
		}

		/// <summary>
		/// Perfom a validation of the HierarchicalQueryId.
		/// </summary>
		private void ValidateHierarchicalQueryId()
		{
			string error = null;
			SetValidationError("HierarchicalQueryId", error);
		}

		/// <summary>
		/// Get the name of the selected query, either with or without a query reference 
		/// </summary>
		public string SelectedQueryName
		{
			get
			{
				// QueryInstanceName takes precedence. Whitespace-only names count as absent, so
				// for example a name of a single space falls through to HierarchicalQueryName, and
				// null is returned when neither has text.
				if (!String.IsNullOrWhiteSpace(QueryInstanceName))
				{
					return QueryInstanceName;
				}

				if (!String.IsNullOrWhiteSpace(HierarchicalQueryName))
				{
					return HierarchicalQueryName;
				}

				return null;
			}
		}

		/// <summary>
		/// Set the name of the hierarchy <i>query instance</i>
		/// </summary>
		/// <param name="hierarchicalQueryName">The name of the hierarchical query</param>
		public void SetHierarchicalQueryName(string hierarchicalQueryName)
		{
			HierarchicalQueryName = hierarchicalQueryName;
		}

		/// <summary>
		/// Set the id of the <i>query instance</i>
		/// </summary>
		/// <param name="queryInstanceId">The id of the query instance</param>
		public void SetQueryInstanceId(EntityId queryInstanceId)
		{
			QueryInstanceId = queryInstanceId;
		}

		/// <summary>
		/// Set the id of the hierarchy <i>query instance</i>
		/// </summary>
		/// <param name="hierarchicalQueryId">The id of the hierarchical query</param>
		public void SetHierarchicalQueryId(EntityId hierarchicalQueryId)
		{
			HierarchicalQueryId = hierarchicalQueryId;
		}

		/// <summary>
		/// Sets the full name of the query context entity type.
		/// </summary>
		/// <param name="queryContextEntityTypeFullName">full name</param>
		public void SetQueryContextEntityTypeFullName(string queryContextEntityTypeFullName)
		{
			QueryContextEntityTypeFullName = queryContextEntityTypeFullName;
		}

		/// <summary>
		/// Sets the stereotype hierarchy of the query context entity.
		/// </summary>
		/// <param name="queryContextEntityStereoTypeHierarchy">stereotype hierarchy</param>
		public void SetQueryContextEntityStereoTypeHierarchy(string queryContextEntityStereoTypeHierarchy)
		{
			QueryContextEntityStereoTypeHierarchy = queryContextEntityStereoTypeHierarchy;
		}

		#region QueryContextEntityTypeFullName Property

		private string _queryContextEntityTypeFullName;

		/// <summary>
		/// Provides access to the full name of the query context entity type.
		/// </summary>
		public string QueryContextEntityTypeFullName
		{
			get { return _queryContextEntityTypeFullName; }
			set
			{
				if (_queryContextEntityTypeFullName != value)
				{
					_queryContextEntityTypeFullName = value;

					Validate();
					FirePropertyChanged("QueryContextEntityTypeFullName");
				}
			}
		}

		#endregion

		#region QueryContextEntityStereoTypeHierarchy Property

		private string _queryContextEntityStereoTypeHierarchy;

		/// <summary>
		/// Provides access to the stereotype hierarchy of the query context entity.
		/// </summary>
		public string QueryContextEntityStereoTypeHierarchy
		{
			get { return _queryContextEntityStereoTypeHierarchy; }
			set
			{
				if (_queryContextEntityStereoTypeHierarchy != value)
				{
					_queryContextEntityStereoTypeHierarchy = value;

					Validate();
					FirePropertyChanged("QueryContextEntityStereoTypeHierarchy");
				}
			}
		}

		#endregion

		/// <summary>
		/// Performs a validation of the QueryContextEntityTypeFullName
		/// </summary>
		private void ValidateQueryContextEntityTypeFullName()
		{
			string error = null;
			SetValidationError("QueryContextEntityTypeFullName", error);
		}

		/// <summary>
		/// Performs a validation of the QueryContextEntityStereoTypeHierarchy
		/// </summary>
		private void ValidateQueryContextEntityStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("QueryContextEntityStereoTypeHierarchy", error);
		}
	}
}
