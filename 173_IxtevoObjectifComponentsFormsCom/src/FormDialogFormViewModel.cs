using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Dieses ist das Datenmodell fuer die Verknuepfung zwischen einem Dialog- Formular und einem Artifact
	/// </summary>
	[ViewModel(typeof(FormDialogFormViewData))]
	public class FormDialogFormViewModel : ValidatingViewModel
	{
		#region Properties

		private string _formLayout;
		public string FormLayout
		{
			get { return _formLayout; }
			internal set
			{
				if (_formLayout != value)
				{
					_formLayout = value;
					FirePropertyChanged("FormLayout");
				}
			}
		}

		#endregion
		#region Clone

		/// <inheritdoc />
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the view data is of another type, so the
			// caller must pass a FormDialogFormViewData.
			var formDialogFormViewData = (FormDialogFormViewData) viewData;
			FormLayout = formDialogFormViewData.FormLayout;
			// This goes through the setter, so it runs Validate and raises a change only if the id
			// differs from the old one by more than its version.
			ContextStereoTypeId = formDialogFormViewData.ContextStereoTypeId;
		}

		#endregion

		#region GetObservedObjectIds

		/// <inheritdoc />
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The view model watches its own entity and also the assigned stereotype, so changes
			// to either one reach it. Null ids are skipped.
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ContextStereoTypeId != null)
			{
				yield return ContextStereoTypeId;
			}
		}

		#endregion

		#region ContextStereoTypeId

		private EntityId _contextStereoTypeId;

		/// <summary>
		/// Zuweisung eines selbst definierten Stereotypen an das Formular.
		/// Besitzt das Formular einen solchen Stereotyp (oder seine Vatertypen               
		/// im Fall von Typhierarchien), so kann es auch für Bearbeitungsdialoge benutzt werden,   
		/// ohne dass die Wurzel-Stereotypen (RootStereotypes) mit der Selektion im Dialog kompatibel sind.   
		/// </summary>
		public EntityId ContextStereoTypeId
		{
			get { return _contextStereoTypeId; }
			set
			{
				// The old value is kept so it can be compared after the new value is stored and
				// validated.
				var oldValue = _contextStereoTypeId;
				_contextStereoTypeId = value;
                Validate();
				// A change is raised when null becomes an id, or when an id becomes another id
				// apart from version. An id that becomes null raises nothing, because
				// EqualsIgnoreVersion is called on the old value.
				if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
				{
					FirePropertyChanged("ContextStereoTypeId");
				}
			}
		}

		#endregion
        #region Validate

        /// <inheritdoc />
        protected override void Validate()
        {
            // The validation error for each property is always set to null, so any error that was
            // set before gets cleared.
            ValidateFormLayout();
            ValidateContextStereoTypeId();
        }

        private void ValidateFormLayout()
        {
            var error = (string) null;
            SetValidationError("FormLayout", error);
        }

        private void ValidateContextStereoTypeId()
        {
            var error = (string) null;
            SetValidationError("ContextStereoTypeId", error);
        }

        #endregion
        #region CopyToViewData

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
		{
			((FormDialogFormViewData) viewData).ContextStereoTypeId = ContextStereoTypeId;
		}

		#endregion
	}
}
