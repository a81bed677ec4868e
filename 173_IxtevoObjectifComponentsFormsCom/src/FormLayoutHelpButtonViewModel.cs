/*
 * View model for a help button in a form layout that adds one text value, Url, to its base button
 * view model. The Url setter revalidates and then raises a change event. Validate runs the base
 * checks before the Url check, and view data copying moves Url in both directions after the base
 * class has copied its own members.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using ValidationErrors = System.Collections.Generic.Dictionary<string, string>;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormLayoutHelpButtonViewData))]
    public class FormLayoutHelpButtonViewModel : FormLayoutButtonViewModel
    {
        private string _url;

        public string Url
        {
            get { return this._url; }
            set
            {
                // String inequality compares content, so assigning an equal string, or null over
                // null, neither revalidates nor raises an event.
                if (this._url != value)
                {
                    var old = this._url;
                    this._url = value;
                    this.Validate();
                    this.FirePropertyChanged("Url");
                }
            }
        }

        public FormLayoutHelpButtonViewModel() : base()
        {
        }

        /// <summary>
        /// Validates this element
        /// </summary>
        protected override void Validate()
        {
            base.Validate();
            this.ValidateUrl();
        }

        /// <summary>
        /// Checks for validation errors.
        /// </summary>
        private void ValidateUrl()
        {
            // The error is a constant null, so any Url text, including null or empty, records a
            // null error here.
            const string error = null;
            this.SetValidationError("Url", error);
        }

        /// <see cref="ViewModel.CopyFromViewData"/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            var concreteViewData = (FormLayoutHelpButtonViewData)viewData;
            // Assigning through the setter revalidates and raises "Url" only when the loaded text
            // differs from the current one.
            this.Url = concreteViewData.Url;
        }

        /// <see cref="ViewModel.CopyToViewData"/>
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var concreteViewData = (FormLayoutHelpButtonViewData)viewData;
            concreteViewData.Url = this.Url;
        }

        /// <see cref="ViewModel.GetObservedEntityIds"/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The button's own id comes first and is skipped when null, then every base id
            // follows; the sequence is evaluated lazily.
            if (this.EntityId != null) yield return this.EntityId;
            foreach (var id in base.GetObservedEntityIds()) yield return id;
        }
    }

}
