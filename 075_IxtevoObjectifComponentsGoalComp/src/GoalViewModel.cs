/*
 * Presents a goal as a bindable view model filled from GoalViewData: name, stereotype details, a
 * current element state child and a collection of additional children. The name and stereotype
 * hierarchy setters rerun Validate, which records no errors. CopyToViewData writes back only Name.
 * SubElements exposes the additional children through a composite list. GetObservedEntityIds
 * reports both the goal's own id and its stereotype id when they are set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof(GoalViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class GoalViewModel : ValidatingViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private ObservableCompositeList _subElements;
		private string _stereoTypeHierarchy;
		private CurrentElementStateViewModel _currentElementStateView;
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		public GoalViewModel()
		{
			// AdditionalChildren must be assigned before InitSubElements, which adds that wrapper
			// to the composite list; reversing these lines would add null.
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			InitSubElements();
			ObserveChildren(_additionalChildren);
		}

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		/// <summary>
		/// The composite list holds the read-only wrapper, so later additions to
		/// _additionalChildren show through SubElements without rebuilding it.
		/// </summary>
		private void InitSubElements()
		{
			var subs = new ObservableCompositeList();
			subs.AddList(AdditionalChildren);
			_subElements = subs;
		}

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
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// Internal setter that only notifies, without running Validate.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// Always stores the new id but notifies only on a real change, ignoring version:
				// null to an id fires, and an id to one that fails EqualsIgnoreVersion fires. The
				// same id with only a new version stays silent.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateCurrentElementStateView();
			ValidateAdditionalChildren();
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (GoalViewData)viewData;
			Name = vd.Name;
			StereoTypeName = vd.StereoTypeName;
			StereoTypeId = vd.StereoTypeId;
			StereoTypeHierarchy = vd.StereoTypeHierarchy;
			CurrentElementStateView = vd.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, vd.CurrentElementStateView) : null;
			_additionalChildren.CopyFromViewDataCollection<ViewData>(this, vd.AdditionalChildren);
		}

		/// <summary>
		/// Only Name travels back; the stereotype fields, element state and additional children are
		/// read-only from this model's side.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (GoalViewData)viewData;
			vd.Name = Name;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			// Also yields the stereotype id, giving zero, one or two ids depending on which are
			// set.
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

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
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			// Private, so the child is replaced only while loading view data; AddChild writes the
			// field without reparent checks or notification.
			private set
			{
				if (!ReferenceEquals(_currentElementStateView, value))
				{
					_currentElementStateView = value;
					if (_currentElementStateView is not null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		private void ValidateCurrentElementStateView()
		{
			string error = null;
			SetValidationError("CurrentElementStateView", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_currentElementStateView);
			children.AddRange(_additionalChildren);
			return children;
		}

		/// <summary>
		/// Routes by property name, writes fields directly without setters, and passes unknown
		/// names to the base class; the child is parented to this model in every case.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
		  if (propertyName == "CurrentElementStateView")
			{
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			}
		  else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren
		{
			get;
			private set;
		}

		private void ValidateAdditionalChildren()
		{
			string error = null;
			SetValidationError("AdditionalChildren", error);
		}
	}
}
