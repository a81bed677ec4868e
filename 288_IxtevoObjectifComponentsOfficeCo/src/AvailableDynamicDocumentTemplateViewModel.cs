/*
 * Holds one available dynamic document template as an editable view model bound to
 * AvailableDynamicDocumentTemplateViewData, with names and EntityIds for the template, its
 * stereotype and a target directory product. Data arrives through CopyFromViewData, which assigns
 * each property through its setter, so every changed value reruns Validate and raises a
 * property-changed notification. The string properties compare by value. The EntityId properties
 * always store the new value but notify only when the id differs, ignoring version.
 * GetObservedEntityIds tells the framework which entities to watch, and CopyToViewData writes the
 * publicly settable fields back.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(AvailableDynamicDocumentTemplateViewData))]
	public class AvailableDynamicDocumentTemplateViewModel : ValidatingViewModel
	{
		#region DocumentTemplateName
		private string _documentTemplateName;

		public string DocumentTemplateName
		{
			get { return _documentTemplateName; }
			set
			{
				// String != compares by value, so assigning an equal string, including null over
				// null, skips validation and notification entirely.
				if (_documentTemplateName != value)
				{
					string oldValue = _documentTemplateName;
					_documentTemplateName = value;
					// Validation runs before the notification, so listeners reacting to the change
					// already see the current errors.
					Validate();
					this.FirePropertyChanged("DocumentTemplateName");
				}
			}
		}

		#endregion
		#region StereoTypeName
		private string _stereoTypeName;

		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Only code in this assembly can assign the name; within this class it is filled from
			// view data in CopyFromViewData.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		#endregion
		#region DocumentTemplateId
		private EntityId _documentTemplateId;

		public EntityId DocumentTemplateId
		{
			get { return _documentTemplateId; }
			set
			{
				// The new id is stored, and for this property validated, even when it matches the
				// old one; only the notification is conditional.
				EntityId oldValue = _documentTemplateId;
				_documentTemplateId = value;
				Validate();
				// Notifies when the id goes from null to set, or when a non-null old id differs
				// ignoring version; e.g. replacing id A at version 1 with A at version 2 keeps the
				// new value silently, and null to null raises nothing.
				if (oldValue == null && _documentTemplateId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_documentTemplateId))
				{
					this.FirePropertyChanged("DocumentTemplateId");
				}
			}
		}

		#endregion
		#region StereoTypeId
		private EntityId _stereoTypeId;

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// No Validate call precedes this notification, so changing the stereotype id alone
				// leaves validation state as it was.
				if (oldValue == null && _stereoTypeId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		#endregion
		#region TargetDirectoryProductName
		private string _targetDirectoryProductName;

		public string TargetDirectoryProductName
		{
			get { return _targetDirectoryProductName; }
			set
			{
				if (_targetDirectoryProductName != value)
				{
					string oldValue = _targetDirectoryProductName;
					_targetDirectoryProductName = value;
					Validate();
					this.FirePropertyChanged("TargetDirectoryProductName");
				}
			}
		}

		#endregion
		#region TargetDirectoryProductId
		private EntityId _targetDirectoryProductId;

		public EntityId TargetDirectoryProductId
		{
			get { return _targetDirectoryProductId; }
			set
			{
				EntityId oldValue = _targetDirectoryProductId;
				_targetDirectoryProductId = value;
				Validate();
				if (oldValue == null && _targetDirectoryProductId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_targetDirectoryProductId))
				{
					this.FirePropertyChanged("TargetDirectoryProductId");
				}
			}
		}

		#endregion
		public AvailableDynamicDocumentTemplateViewModel()
		{
		}

		/// <summary>
		/// Runs all six property checks whenever any validated property changes, rather than only
		/// the one that changed.
		/// </summary>
		protected override void Validate()
		{
			ValidateDocumentTemplateName();
			ValidateStereoTypeName();
			ValidateDocumentTemplateId();
			ValidateStereoTypeId();
			ValidateTargetDirectoryProductName();
			ValidateTargetDirectoryProductId();
		}

		private void ValidateDocumentTemplateName()
		{
			// Each check in this class passes a null error, so as written none of the six
			// properties carries a validation message.
			string error = null;

			SetValidationError("DocumentTemplateName", error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;

			SetValidationError("StereoTypeName", error);
		}

		private void ValidateDocumentTemplateId()
		{
			string error = null;

			SetValidationError("DocumentTemplateId", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;

			SetValidationError("StereoTypeId", error);
		}

		private void ValidateTargetDirectoryProductName()
		{
			string error = null;

			SetValidationError("TargetDirectoryProductName", error);
		}

		private void ValidateTargetDirectoryProductId()
		{
			string error = null;

			SetValidationError("TargetDirectoryProductId", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the framework hands over another ViewData
			// type.
			AvailableDynamicDocumentTemplateViewData specificViewData = (AvailableDynamicDocumentTemplateViewData)viewData;
			// Assigning through the setters means each changed value validates and raises its
			// notification during the copy.
			DocumentTemplateName = specificViewData.DocumentTemplateName;
			StereoTypeName = specificViewData.StereoTypeName;
			DocumentTemplateId = specificViewData.DocumentTemplateId;
			StereoTypeId = specificViewData.StereoTypeId;
			TargetDirectoryProductName = specificViewData.TargetDirectoryProductName;
			TargetDirectoryProductId = specificViewData.TargetDirectoryProductId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			AvailableDynamicDocumentTemplateViewData specificViewData = (AvailableDynamicDocumentTemplateViewData)viewData;
			// Only the four publicly settable values are written; StereoTypeName and StereoTypeId
			// flow one way, from view data into this model.
			specificViewData.DocumentTemplateName = DocumentTemplateName;
			specificViewData.DocumentTemplateId = DocumentTemplateId;
			specificViewData.TargetDirectoryProductName = TargetDirectoryProductName;
			specificViewData.TargetDirectoryProductId = TargetDirectoryProductId;
		}

		/// <summary>
		/// Yields the model's own EntityId, then each referenced id that is set; e.g. with template
		/// and product ids set but no stereotype id, it yields up to three ids in that order.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (DocumentTemplateId != null)
			{
				yield return DocumentTemplateId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (TargetDirectoryProductId != null)
			{
				yield return TargetDirectoryProductId;
			}
		}
	}
}
