/*
 * Read-side view model for a custom element. CopyFromViewData fills the name, source code and
 * stereotype fields from CustomElementViewData through internal setters, which raise change
 * notifications only when a value differs. The CurrentElementStateView child is created through
 * ViewModelFactory and parented to this model. GetObservedEntityIds lists the element, source code
 * and stereotype ids. Nothing here validates.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(CustomElementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
	public class CustomElementViewModel : ViewModel
	{
		private string _sourceCodeName;
		public string SourceCodeName
		{
			get
			{
				return _sourceCodeName;
			}
			internal set
			{
				if (_sourceCodeName != value)
				{
					_sourceCodeName = value;
					FirePropertyChanged("SourceCodeName");
				}
			}
		}

		private string _name;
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
					FirePropertyChanged("Name");
				}
			}
		}

		private string _stereoTypeName;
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

		private EntityId _sourceCodeId;
		public EntityId SourceCodeId
		{
			get
			{
				return _sourceCodeId;
			}
			// Stores the new id unconditionally, but notifies only on null to non-null or when the
			// old id is not EqualsIgnoreVersion to the new one.
			internal set
			{
				EntityId oldValue = _sourceCodeId;
				_sourceCodeId = value;

				if (oldValue == null && _sourceCodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceCodeId))
				{
					FirePropertyChanged("SourceCodeId");
				}
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;

				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private string _stereoTypeHierarchy;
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
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private CurrentElementStateViewModel _currentElementStateView;
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			// Of the code shown, only CopyFromViewData goes through this setter. AddChild writes
			// the field directly, without notifying.
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		public CustomElementViewModel()
		{
		}

		/// <summary>
		/// Appends the state child after the base children whether or not it is set.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var childViewModels = base.GetChildren();
			childViewModels.Add(_currentElementStateView);

			return childViewModels;
		}

		/// <summary>
		/// Only "CurrentElementStateView" is handled here; other names go to the base, and every
		/// child is then parented to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CurrentElementStateView")
			{
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (CustomElementViewData)viewData;
			SourceCodeName = data.SourceCodeName;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			SourceCodeId = data.SourceCodeId;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// Null state data leaves the child null rather than creating one.
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
		}

		/// <summary>
		/// Yields up to three ids in the order EntityId, SourceCodeId, StereoTypeId, skipping any
		/// that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
if (EntityId != null)
{
    yield return EntityId;
}
if (SourceCodeId != null)
{
    yield return SourceCodeId;
}
if (StereoTypeId != null)
{
    yield return StereoTypeId;
}
		}
	}
}
