/*
 * Holds a reference to a use case diagram: its name, stereotype name and hierarchy, and the ids of
 * the diagram and its stereotype, filled from a UseCaseDiagramReferenceViewData. CopyFromViewData
 * sets all five values through their setters, but CopyToViewData writes back only the two ids.
 * IsReferenceViewModel reports true.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;
using System.Collections;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	// GENERATED source file for <<ViewModel>> UseCaseDiagramReferenceViewModel - don't change this file

	[ViewModel(typeof(UseCaseDiagramReferenceViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class UseCaseDiagramReferenceViewModel : ValidatingViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _useCaseDiagramId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		
		
		public UseCaseDiagramReferenceViewModel() : base() { }
		
		
		
		/// <summary>
		/// Name and StereoTypeName have internal setters that only notify and skip Validate.
		/// </summary>
		public string Name
		{
			get { return _name; }
			internal set 
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}
		
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		
		/// <summary>
		/// Always stores and revalidates, but notifies only when the diagram identity changes
		/// ignoring version. A version-only change is therefore kept silently.
		/// </summary>
		public EntityId UseCaseDiagramId
		{
			get { return _useCaseDiagramId; }
			set 
			{
				EntityId oldValue = _useCaseDiagramId;
				_useCaseDiagramId = value;
				Validate();
				if ((oldValue == null && _useCaseDiagramId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseDiagramId)))
				{
					FirePropertyChanged("UseCaseDiagramId");
				}
			}
		}
		
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set 
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		
		/// <summary>
		/// Validates the whole view model
		/// </summary>
		protected override void Validate()
		{
			// Each check records a null error, so every setter call that reaches Validate passes
			// null for all five property names.
			ValidateName();
			ValidateStereoTypeName();
			ValidateUseCaseDiagramId();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
		}
		
		private void ValidateName()
		{
			// Currently always valid
			string error = null;
			SetValidationError("Name", error);
		}
		
		private void ValidateStereoTypeName()
		{
			// Currently always valid
			string error = null;
			SetValidationError("StereoTypeName", error);
		}
		
		private void ValidateUseCaseDiagramId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("UseCaseDiagramId", error);
		}
		
		private void ValidateStereoTypeId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (UseCaseDiagramReferenceViewData)viewData;
			Name = vd.Name;
			StereoTypeName = vd.StereoTypeName;
			UseCaseDiagramId = vd.UseCaseDiagramId;
			StereoTypeId = vd.StereoTypeId;
			StereoTypeHierarchy = vd.StereoTypeHierarchy;
		}

		/// <summary>
		/// Only the ids go back to the view data. Name, stereotype name and hierarchy flow in from
		/// view data only.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (UseCaseDiagramReferenceViewData)viewData;
			vd.UseCaseDiagramId = UseCaseDiagramId;
			vd.StereoTypeId = StereoTypeId;
		}
		
		
		/// <summary>
		/// Yields the non-null ids among the view model's own id, the diagram id and the stereotype
		/// id, in that order.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (UseCaseDiagramId != null)
			{
				yield return UseCaseDiagramId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		
		/// <summary>
		/// Unlike Name, this setter is public and revalidates before notifying.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set 
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		
		private void ValidateStereoTypeHierarchy()
		{
			// Currently always valid
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}
		
		/// <summary>
		/// Unlike GetObservedEntityIds, this yields UseCaseDiagramId even when it is null, so the
		/// sequence always has exactly one element.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return UseCaseDiagramId;
		}
		
		public override bool IsReferenceViewModel { get { return true; } }
		
	}
	
	
}
