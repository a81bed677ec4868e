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
	/// View model Grössenart
	/// </summary>

	[ViewModel(typeof(QuantityKindViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class QuantityKindViewModel : ViewModel
	{
		/// <summary>
		/// These are read-only fields for outside code. They are set only through internal setters
		/// while copying from QuantityKindViewData.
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
				// The field is updated before the comparison, so the stored reference always
				// changes even when the notification is suppressed.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Ids that differ only in version count as equal and raise no notification. A
				// change from null to a value, or from a value to null, always notifies.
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
			var data = (QuantityKindViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// A null state in the data clears the child instead of creating an empty model.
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

			// The stereotype entity is observed so that edits to it refresh this quantity kind. A
			// null id is left out.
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
				// The setter is bypassed, so no notification fires. The parent link is attached
				// after the branch.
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
