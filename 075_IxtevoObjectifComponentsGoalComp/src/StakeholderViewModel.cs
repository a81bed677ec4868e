/*
 * Editable stakeholder record with a name, stereotype id, stereotype name and hierarchy, plus an
 * owned CurrentElementStateViewModel child built from view data. CopyFromViewData fills all of
 * these through their setters, while CopyToViewData sends back only Name and StereoTypeId. Each
 * setter reruns every validator before raising its change event.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// The view data type named here is what both copy methods cast to, so passing a different
	/// ViewData throws InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(StakeholderViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class StakeholderViewModel : ValidatingViewModel
	{
		#region Private Data
		private System.String _name;
		private System.String _stereoTypeName;
		private EntityId _stereoTypeId;
		private System.String _stereoTypeHierarchy;
		private CurrentElementStateViewModel _currentElementStateView;
		#endregion Private Data
		#region Public Constructors
		
		public StakeholderViewModel()
		{
        }
		#endregion Public Constructors
		#region Public Properties
		
		public System.String Name
		{
			get
			{
				return _name;
			}
			
			set
			{
				if (_name != value)
				{
					System.String oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		public System.String StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			
			// Settable only inside the assembly and not revalidated; it is filled from view data
			// rather than edited through this model.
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
			
			// Always stores and revalidates, but notifies only for a different entity ignoring
			// version, or when null becomes a non-null id.
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		#endregion Public Properties
		#region Private And Protected Methods
		
		/// <summary>
		/// All five validators run on every change; each passes its property name and an error
		/// string, null when no rule applies, to SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateCurrentElementStateView();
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
			StakeholderViewData data = (StakeholderViewData)viewData;

			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// ViewModelFactory.GetOrCreate receives this model along with the child data; when the
			// data has no child, the private setter sets it to null and notifies if it held one.
			CurrentElementStateView = 
				(data.CurrentElementStateView != null) ? 
					ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : 
				null;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			StakeholderViewData data = (StakeholderViewData)viewData;

			data.Name = Name;
			data.StereoTypeId = StereoTypeId;
		}
		
		/// <summary>
		/// Observes only the own id and the stereotype id, skipping nulls; ids of the state child
		/// are not included.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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
		#endregion Private And Protected Methods

		#region Public Properties

		public System.String StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}

			set
			{
				if (_stereoTypeHierarchy != value)
				{
					System.String oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion Public Properties

		#region Private And Protected Methods

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		#endregion Private And Protected Methods
		#region CurrentElementStateViewModel
		
		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			
			// Private, so only CopyFromViewData assigns it; a non-null child gets this model as
			// parent before validation and notification.
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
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
		#endregion CurrentElementStateViewModel
		#region Child handling
		
		/// <summary>
		/// Appends the state child field, as it currently stands, to the list built by the base
		/// class.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}
		
		/// <summary>
		/// Stores the child in the field directly, bypassing the private setter's validation and
		/// event, then gives every child, matched or passed to the base, this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "CurrentElementStateView":
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion Child handling
	}
}
