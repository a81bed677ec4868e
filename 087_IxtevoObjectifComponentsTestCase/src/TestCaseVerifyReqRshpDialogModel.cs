/*
 * Holds the editable relationship shown in the verify-requirement dialog: a name, a note, a
 * related ElementViewModel, tab position settings and a read-only flag. Values enter through
 * CopyFromViewData, which assigns through the setters. They leave through CopyToViewData, which
 * writes the name, the note, the element's view data and the tab settings back to
 * TestCaseVerifyReqRshpDialogData. Every setter except IsReadOnly calls Validate, which refreshes
 * the validation entries of five properties in one pass. The element child is parented to this
 * model both through its setter and through AddChild, and it is listed in GetChildren.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region VerifyReqRshpDialogModel

    [ViewModel(typeof(TestCaseVerifyReqRshpDialogData))]
    public class TestCaseVerifyReqRshpDialogModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Equal values return early, so no validation or event runs; Note and
                // TabPositionSettings behave the same way.
                if (this._name != value)
                {
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }



        private string _note;
        public string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                if (this._note != value)
                {
                    this._note = value;
                    this.Validate();
                    this.FirePropertyChanged("Note");
                }
            }
        }



        private ElementViewModel _element;
        public ElementViewModel Element
        {
            get
            {
                return this._element;
            }
            set
            {
                // The comparison is by reference. A new non-null element is parented here before
                // validation and notification.
                if (this._element != value)
                {
                    this._element = value;

                    if (this._element != null)
                        this._element.SetParentViewModel(this);

                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }
        
        /// <summary>
        /// Runs all five validators on every call, so changing one property refreshes the error
        /// state of every validated property, including IsReadOnly.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateNote();
            this.ValidateElement();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
        }



        /// <summary>
        /// errorMessage is never set, so this clears any error for Name; the other validators below
        /// follow the same pattern.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            this.SetValidationError("Name", errorMessage);
        }
        


        private void ValidateNote()
        {
            string errorMessage = null;

            this.SetValidationError("Note", errorMessage);
        }
        


        private void ValidateElement()
        {
            string errorMessage = null;

            this.SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Adds the element child so framework traversals reach it.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(this._element);
            return viewModels;
        }



        /// <summary>
        /// The direct field assignment for Element bypasses Validate and the change event.
        /// Parenting happens after the switch for any property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    this._element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }



        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqRshpDialogData)viewData;


            // Each assignment whose value differs triggers its own Validate pass and change event,
            // so loading can validate up to four times.
            this.Name = viewDataTyped.Name;
            this.Note = viewDataTyped.Note;
            this.TabPositionSettings = viewDataTyped.TabPositionSettings;
            this.Element = viewDataTyped.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, viewDataTyped.Element) : null;
        }



        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (TestCaseVerifyReqRshpDialogData)viewData;


            viewDataTyped.Name = this.Name;
            viewDataTyped.Note = this.Note;
            // A null Element writes null; otherwise its view data is taken typed as
            // ElementViewData.
            viewDataTyped.Element = this.Element != null ? this.Element.GetViewData<ElementViewData>() : null;
            viewDataTyped.TabPositionSettings = this.TabPositionSettings;
        }
        



        /// <summary>
        /// Yields nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }



        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get
            {
                return this._tabPositionSettings;
            }
            set
            {
                if (this._tabPositionSettings != value)
                {
                    var oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        
        
        
        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;

            this.SetValidationError("TabPositionSettings", errorMessage);
        }



        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            // Unlike the other setters, this one does not call Validate; it only notifies when the
            // value changes.
            set
            {
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }
        
        

        
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            this.SetValidationError("IsReadOnly", errorMessage);
        }
    }

    #endregion VerifyReqRshpDialogModel
}
