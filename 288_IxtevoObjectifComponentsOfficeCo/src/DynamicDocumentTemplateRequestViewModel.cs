/*
 * Carries the context of a dynamic document template request, a template id and a stereotype name,
 * bound to DynamicDocumentTemplateRequestViewData. Both properties are read by CopyFromViewData
 * and written by CopyToViewData, and each setter validates before notifying. The id setter always
 * stores the value but notifies only when the id changes ignoring version, and
 * GetObservedEntityIds adds that id to the entities the framework watches.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(DynamicDocumentTemplateRequestViewData))]
	public class DynamicDocumentTemplateRequestViewModel : ValidatingViewModel
	{
		#region ContextDocumentTemplateId
		private EntityId _contextDocumentTemplateId;

		public EntityId ContextDocumentTemplateId
		{
			get { return _contextDocumentTemplateId; }
			set
			{
				EntityId oldValue = _contextDocumentTemplateId;
				_contextDocumentTemplateId = value;
				Validate();
				// Notifies on null to set, or when a non-null old id differs ignoring version;
				// replacing id A at one version with A at another stays silent although the field
				// now holds the new version.
				if (oldValue == null && _contextDocumentTemplateId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_contextDocumentTemplateId))
				{
					this.FirePropertyChanged("ContextDocumentTemplateId");
				}
			}
		}

		#endregion
		
		#region ContextStereoTypeName
		private string _contextStereoTypeName;

		public string ContextStereoTypeName
		{
			get { return _contextStereoTypeName; }
			set
			{
				// Equal strings, including two nulls, skip validation and notification.
				if (_contextStereoTypeName != value)
				{
					string oldValue = _contextStereoTypeName;
					_contextStereoTypeName = value;
					Validate();
					this.FirePropertyChanged("ContextStereoTypeName");
				}
			}
		}

		#endregion
		
		public DynamicDocumentTemplateRequestViewModel()
		{
		}

		/// <summary>
		/// Runs both property checks on any change; each passes a null error, so neither property
		/// is flagged by this class.
		/// </summary>
		protected override void Validate()
		{
			ValidateContextDocumentTemplateId();
			ValidateContextStereoTypeName();
		}

		private void ValidateContextDocumentTemplateId()
		{
			string error = null;

			SetValidationError("ContextDocumentTemplateId", error);
		}

		private void ValidateContextStereoTypeId()
		{
			string error = null;

			SetValidationError("ContextStereoTypeId", error);
		}

		private void ValidateContextStereoTypeName()
		{
			string error = null;

			SetValidationError("ContextStereoTypeName", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			DynamicDocumentTemplateRequestViewData specificViewData = (DynamicDocumentTemplateRequestViewData)viewData;
			// Setters fire here, so loading view data triggers validation and change notifications
			// for each value that differs.
			ContextDocumentTemplateId = specificViewData.ContextDocumentTemplateId;
			ContextStereoTypeName = specificViewData.ContextStereoTypeName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			DynamicDocumentTemplateRequestViewData specificViewData = (DynamicDocumentTemplateRequestViewData)viewData;
			specificViewData.ContextDocumentTemplateId = ContextDocumentTemplateId;
			specificViewData.ContextStereoTypeName = ContextStereoTypeName;
		}

		/// <summary>
		/// Yields the model's own id, then the context template id when set, so at most two ids.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (ContextDocumentTemplateId != null)
			{
				yield return ContextDocumentTemplateId;
			}
		}
	}
}
