using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// View model Einheiten
	/// </summary>

	[ViewModel(typeof(UnitViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class UnitViewModel : ViewModel
	{
		/// <summary>
		/// Every property is internal to set and is filled only from UnitViewData, so this model is
		/// read-only to outside code.
		/// </summary>
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
		/// Gets or sets Name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Gets or sets StereoTypeName
		/// </summary>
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
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		/// <summary>
		/// Gets or sets StereoTypeId
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The value is stored before the comparison, so the field always holds the new
				// reference, even when no notification fires.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// A notification fires only when the identity changes, ignoring its version. For
				// example, the same stereotype at a new version updates silently, while going from
				// null to a value or from a value to null does notify.
				if (!(oldValue == null && _stereoTypeId == null || oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		/// <summary>
		/// Gets or sets StereoTypeHierarchy
		/// </summary>
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

		/// <summary>
		///Copies the values from viewData into this view model instance.
		/// </summary>
		/// <param name="viewData">The view data instance.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (UnitViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// A null state in the data clears the child. Otherwise the factory returns the model
			// for that data with this view model as owner.
			CurrentElementStateView = data.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView);
		}

		/// <summary>
		///Gets the (current) element state view
		/// </summary>
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged(nameof(CurrentElementStateView));
				}
			}
		}


		/// <summary>
		///Gets the child view models of this view model.
		/// </summary>
		/// <returns>Returns the list of child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The child is added even when it is null.
			children.Add(_currentElementStateView);
			return children;
		}

		/// <summary>
		///Gets the observed entity identifiers for this view model.
		/// </summary>
		/// <returns>Returns the observed entity identifiers.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			// The stereotype is observed as well as the unit itself, so changes to the stereotype
			// entity reach this view model. A null id is skipped.
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		/// <summary>
		/// Adds a child view model to the internal list of child view models based on the value of <paramref name="propertyName" />.
		/// </summary>
		/// <param name="childViewModel">The child view model to be added.</param>
		/// <param name="propertyName">The name of this view model's property that triggered the add operation.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(CurrentElementStateView))
			{
				// The field is assigned directly, with no change notification. The parent link is
				// set below for every child.
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
	}
}
