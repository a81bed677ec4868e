/*
 * Keeps the editable semantic data of one link on a class diagram: relationship name, element id,
 * requirement id, stereotype name and id, and a query-only flag. CopyFromViewData fills all of
 * them from a ClassDiagramSatisfiesReqLinkSingleSemanticViewData. CopyToViewData writes back only
 * the four values with public setters, so stereotype name and id flow one way. Setters of those
 * four values rerun Validate before raising their notice, so the base class's validation state is
 * current when listeners react.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Windows;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.ClassDiagramSatisfiesReqLinkSingleSemanticViewData))]
	public class ClassDiagramSatisfiesReqLinkSingleSemanticViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private string _satisfiesReqRshipName;
		private string _stereoTypeName;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _elementId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _requirementId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

		#region construction and destruction

		public ClassDiagramSatisfiesReqLinkSingleSemanticViewModel()
		{
		}

		#endregion construction and destruction

		#region public properties

		public string SatisfiesReqRshipName
		{
			get { return _satisfiesReqRshipName; }
			set
			{
				// Validate and the notice run only when the text differs, so assigning the same
				// name again does nothing.
				if (_satisfiesReqRshipName != value)
				{
					var oldValue = _satisfiesReqRshipName;
					_satisfiesReqRshipName = value;
					Validate();
					FirePropertyChanged("SatisfiesReqRshipName");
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
		public Ixtevo.RiaFramework.RiaViewData.EntityId ElementId
		{
			get { return _elementId; }
			set
			{
				var oldValue = _elementId;
				_elementId = value;
				// Unlike the name setter, this runs Validate on every assignment, even an
				// unchanged id. The change notice still depends on the EqualsIgnoreVersion
				// comparison below.
				Validate();
				if ((oldValue == null && _elementId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_elementId))))
				{
					FirePropertyChanged("ElementId");
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId RequirementId
		{
			get { return _requirementId; }
			set
			{
				var oldValue = _requirementId;
				_requirementId = value;
				Validate();
				if ((oldValue == null && _requirementId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_requirementId))))
				{
					FirePropertyChanged("RequirementId");
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				// No Validate call here; the stereotype id is checked only when another setter
				// triggers Validate.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		#endregion public properties

		#region private functions
		/// <summary>
		/// Runs one check per property in this fixed order, each reporting through
		/// SetValidationError under that property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateSatisfiesReqRshipName();
			ValidateStereoTypeName();
			ValidateElementId();
			ValidateRequirementId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateSatisfiesReqRshipName()
		{
			// The text stays null, so each Validate pass hands SetValidationError a null text for
			// this property name. The checks below follow the same pattern.
			string validationErrorText = null;
			SetValidationError("SatisfiesReqRshipName",validationErrorText);
		}
		private void ValidateStereoTypeName()
		{
			string validationErrorText = null;
			SetValidationError("StereoTypeName",validationErrorText);
		}
		private void ValidateElementId()
		{
			string validationErrorText = null;
			SetValidationError("ElementId",validationErrorText);
		}
		private void ValidateRequirementId()
		{
			string validationErrorText = null;
			SetValidationError("RequirementId",validationErrorText);
		}
		private void ValidateStereoTypeId()
		{
			string validationErrorText = null;
			SetValidationError("StereoTypeId",validationErrorText);
		}
		#endregion private functions

		#region public functions

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			// The cast requires this exact view data type. During one copy, Validate can run up to
			// four times, from the name, ElementId, RequirementId and IsQueryOnly setters.
			var specificViewData = (ClassDiagramSatisfiesReqLinkSingleSemanticViewData) viewData;
			SatisfiesReqRshipName = specificViewData.SatisfiesReqRshipName;
			StereoTypeName = specificViewData.StereoTypeName;
			ElementId = specificViewData.ElementId;
			RequirementId = specificViewData.RequirementId;
			StereoTypeId = specificViewData.StereoTypeId;
			IsQueryOnly = specificViewData.IsQueryOnly;
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var specificViewData = (ClassDiagramSatisfiesReqLinkSingleSemanticViewData) viewData;
			// StereoTypeName and StereoTypeId are not copied back, because their setters are
			// internal and this model treats them as read from the view data only.
			specificViewData.SatisfiesReqRshipName = SatisfiesReqRshipName;
			specificViewData.ElementId = ElementId;
			specificViewData.RequirementId = RequirementId;
			specificViewData.IsQueryOnly = IsQueryOnly;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields the model's own id, then the element, requirement and stereotype ids. Nulls
			// are skipped, and the values are read when enumerated.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ElementId != null)
			{
				yield return ElementId;
			}
			if (RequirementId != null)
			{
				yield return RequirementId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		#endregion public functions

		#region is query only

		/// <summary>
		/// Backing field for the query-only flag, copied in both directions with the view data.
		/// </summary>
		private bool _isQueryOnly;
		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set
			{
				// As with the name, assigning the same value again neither validates nor notifies.
				if (_isQueryOnly != value)
				{
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		#region private functions

		/// <summary>
		/// Called last from Validate, passing a null error text for IsQueryOnly.
		/// </summary>
		private void ValidateIsQueryOnly()
		{
			string validationErrorText = null;
			SetValidationError("IsQueryOnly", validationErrorText);
		}

		#endregion private functions

		#endregion is query only
	}
}
