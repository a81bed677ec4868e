/*
 * Presents one project node beneath an organization in the same selection tree, holding root
 * activities and packages, and moves data to and from a
 * SelectElementOrActivityFromProjectsProjectViewData. Incoming data flows through CopyFromViewData
 * into the property setters and the two child collections, while CopyToViewData returns only
 * ShortName and Name. RootActivities and Packages wrap private collections and are merged into
 * SubElements, activities first, for display. Children arrive through AddChild, keyed by property
 * name, which also points each one back to this node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// Maps this view model to its view data type; the organization view model creates instances of
	/// it in CreateItemInProjects.
	/// </summary>
	[ViewModelAttribute(typeof(SelectElementOrActivityFromProjectsProjectViewData))]
	public class SelectElementOrActivityFromProjectsProjectViewModel : ValidatingViewModel
	{

		#region attributes

		private string _shortName;
		private string _name;
		private bool _isExpanded;
		private ObservableCompositeList _subElements;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Defaults to Name until a caller changes it; its setter notifies but does not validate.
		/// </summary>
		TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

		#endregion attributes

		#region Properties

		#region SubElementsSortCriteria
		/// <summary>
		/// Die Sortierreihenfolge fur Subelemente von SelectElementOrActivityFromProjectsProjectViewModel
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		#endregion SubElementsSortCriteria

		#region IsExpanded
		public bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					this._isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}
		#endregion IsExpanded
		#region ShortName
		/// <summary>
		/// The Short name
		/// </summary>
		public string ShortName
		{
			get
			{
				return _shortName;
			}
			// Unlike on the organization node, ShortName here has a public setter that reruns the
			// full Validate before notifying.
			set
			{
				if (_shortName != value)
				{
					_shortName = value;
					Validate();
					FirePropertyChanged("ShortName");
				}
			}
		}
		#endregion ShortName

		#region Name
		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		#endregion Name

		/// <summary>
		/// Called from the constructor only after RootActivities and Packages are assigned, because
		/// AddList receives those wrappers; activities come before packages in the merged list.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(RootActivities);
			_subElements.AddList(Packages);
		}

		#region SubElements
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		#endregion SubElements

		#endregion

		#region RootActivities

		/// <summary>
		/// Typed to CoreActivityViewModel, so AddChild casts anything arriving under
		/// "RootActivities" and throws InvalidCastException for other view models.
		/// </summary>
		private readonly ViewModelCollection<CoreActivityViewModel> _rootActivities = new ViewModelCollection<CoreActivityViewModel>();
		public ReadOnlyObservableCollection<CoreActivityViewModel> RootActivities { get; private set; }


		#endregion RootActivities

		#region Constructor

		/// <summary>
		/// The wrappers are live views over the private collection instances, bound once here so
		/// that SubElements and ObserveChildren work on the same collections.
		/// </summary>
		public SelectElementOrActivityFromProjectsProjectViewModel()
		{
			this.RootActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(this._rootActivities);
			this.Packages = new ReadOnlyObservableCollection<ViewModel>(this._packages);

			InitSubElements();
			ObserveChildren(_rootActivities);
			ObserveChildren(_packages);
		}
		#endregion Constructor

		#region Validation

		/// <summary>
		/// Runs every per-property check in a fixed order; each shown check hands
		/// SetValidationError a null message for its property name.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateShortName();
			this.ValidateName();
			this.ValidateRootActivities();
			this.ValidatePackages();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateStereoTypeHierarchy();
			this.ValidateIsExpanded();
			this.ValidateSubElementsSortCriteria();
		}
		private void ValidateShortName()
		{
			string message = null;
			SetValidationError("ShortName", message);
		}

		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		private void ValidateRootActivities()
		{
			string message = null;
			SetValidationError("RootActivities", message);
		}

		private void ValidatePackages()
		{
			string message = null;
			SetValidationError("Packages", message);
		}

	
		#endregion

		#region View data bridge

		#region GetChildren()

		/// <summary>
		/// Base children come first, then root activities, then packages.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();

			result.AddRange(_rootActivities.Cast<ViewModel>());
			result.AddRange(_packages.Cast<ViewModel>());

			return result;
		}

		#endregion GetChildren()

		#region AddChild()

		/// <summary>
		/// An unknown property name is passed to the base class, yet SetParentViewModel(this) still
		/// runs afterwards for every child handed in.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RootActivities")
			{
				_rootActivities.Add((CoreActivityViewModel)childViewModel);
			}
			else if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion AddChild()

		#region CopyFromViewData()

		/// <summary>
		/// The cast makes any other ViewData subtype throw InvalidCastException. ShortName, Name
		/// and StereoTypeHierarchy each rerun Validate when changed, so one copy can validate up to
		/// three times. Activities and packages are then filled from the view data with this node
		/// as parent.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectElementOrActivityFromProjectsProjectViewData selectElementOrActivityFromProjectsProjectViewData = (SelectElementOrActivityFromProjectsProjectViewData)viewData;

			ShortName = selectElementOrActivityFromProjectsProjectViewData.ShortName;
			Name = selectElementOrActivityFromProjectsProjectViewData.Name;
			StereoTypeName = selectElementOrActivityFromProjectsProjectViewData.StereoTypeName;
			StereoTypeId = selectElementOrActivityFromProjectsProjectViewData.StereoTypeId;
			StereoTypeHierarchy = selectElementOrActivityFromProjectsProjectViewData.StereoTypeHierarchy;
			_rootActivities.CopyFromViewDataCollection<CoreActivityViewData>(this, selectElementOrActivityFromProjectsProjectViewData.RootActivities);
			_packages.CopyFromViewDataCollection(this, selectElementOrActivityFromProjectsProjectViewData.Packages);
		}

		#endregion

		#region CopyToViewData()

		/// <summary>
		/// Only ShortName and Name go back; the stereotype fields, activities and packages are not
		/// written.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			SelectElementOrActivityFromProjectsProjectViewData selectElementOrActivityFromProjectsProjectViewData = (SelectElementOrActivityFromProjectsProjectViewData)viewData;

			selectElementOrActivityFromProjectsProjectViewData.ShortName = ShortName;
			selectElementOrActivityFromProjectsProjectViewData.Name = Name;
		}

		#endregion

		#region GetObservedEntityIds()

		/// <summary>
		/// Yields EntityId and then StereoTypeId, skipping nulls, and reads them lazily when
		/// enumerated; with both null the result is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
	

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		#endregion GetObservedEntityIds()

		#region StereoTypeName

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		#endregion StereoTypeName

		#region StereoTypeId

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			// Stores every value but notifies only when the id changes beyond its version: null to
			// id A notifies, A version 1 to A version 2 does not, and null to null does not.
			internal set
			{
				EntityId oldValue = this._stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string message = null;
			SetValidationError("StereoTypeName", message);
		}

		private void ValidateStereoTypeId()
		{
			string message = null;
			SetValidationError("StereoTypeId", message);
		}

		#endregion StereoTypeId

		#region StereoTypeHierarchy

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					// As with Name and ShortName, a change here reruns every check in Validate
					// before the notification fires.
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string message = null;
			SetValidationError("StereoTypeHierarchy", message);
		}

		#endregion StereoTypeHierarchy

		private void ValidateIsExpanded()
		{
			string message = null;
			SetValidationError("IsExpanded", message);
		}

		#region Packages

		/// <summary>
		/// Typed as plain ViewModel, so AddChild accepts packages of any view model kind without a
		/// cast.
		/// </summary>
		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }


		#endregion Packages

		private void ValidateSubElementsSortCriteria()
		{
			string message = null;
			SetValidationError("SubElementsSortCriteria", message);
		}

		#endregion View data bridge
	}
}
