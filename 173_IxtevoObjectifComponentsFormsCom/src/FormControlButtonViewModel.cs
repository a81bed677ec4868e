/*
 * Holds a button's caption for a form control and moves it to and from FormControlButtonViewData.
 * The Caption setter runs validation again whenever the caption changes. The view-data copy
 * methods go through that same setter, so loaded captions are validated and announced like edits.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel class for the Button of the Objectif Forms.
    /// </summary>
    [ViewModel(typeof(FormControlButtonViewData))]
	[FormControl(UsabilityKind.NoToolBoxEntry, long.MaxValue, null, ToolboxGroupKind.Undefined, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
    public class FormControlButtonViewModel : FormControlViewModel
    {
        private string _caption;

        /// <summary>
        /// Gets the Caption.
        /// </summary>
        public string Caption
        {
            get => this._caption;
	        set
            {
                // Strings compare by value here, so assigning the caption it already has returns
                // early without validating or notifying. On a real change, the error state is
                // recomputed before listeners hear of it.
                if (this._caption != value)
                {
                    this._caption = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.Caption));
                }
            }
        }

        // This class constructor.
        /// <summary>
        /// Initializes new instance of the <see cref="FormControlButtonViewModel"/> class.
        /// </summary>
        public FormControlButtonViewModel()
        {
            // The field is set directly, bypassing the setter, so construction raises no
            // validation and no property-changed notification.
            this._caption = "Button";
        }

        /// <inheritdoc />
        protected override void Validate()
        {
            base.Validate();

            this.ValidateCaption();
        }

        /// <summary>
        /// Checks the Caption value.
        /// </summary>
        private void ValidateCaption()
        {
            // A null message is always passed, so Caption carries no rule of its own here, yet it
            // still reaches SetValidationError on every Validate.
            const string errorMessage = null;
            this.SetValidationError(nameof(this.Caption), errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            // A view data of any other type throws InvalidCastException here, after the base copy
            // has already run.
            var data = (FormControlButtonViewData)viewData;
            this.Caption = data.Caption;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var data = (FormControlButtonViewData)viewData;
            data.Caption = this.Caption;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This control's own id comes first when it is set, followed by the base ids. Being an
            // iterator, nothing runs until the sequence is enumerated, and no duplicates are
            // removed.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }
    }
}
