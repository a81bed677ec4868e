/*
 * Holds the full name of the property type that a formula configuration uses and turns it into an
 * XML configuration string. The name moves between view data and view model through
 * CopyFromViewData and CopyToViewData. Its setter re-runs Validate and raises a notification when
 * the value changes. GetConfiguration builds a FormulaConfiguration root carrying the name as an
 * attribute, then lets subclasses add content through AppendConfigurationToXml.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(FormulaConfigurationContentViewData))]
    public class FormulaConfigurationContentViewModel : ValidatingViewModel
    {
        private string _formulaPropertyTypeFullName;

        public FormulaConfigurationContentViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateFormulaPropertyTypeFullName();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var formulaViewData = (FormulaConfigurationContentViewData)viewData;
            FormulaPropertyTypeFullName = formulaViewData.FormulaPropertyTypeFullName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var formulaViewData = (FormulaConfigurationContentViewData)viewData;
            formulaViewData.FormulaPropertyTypeFullName = FormulaPropertyTypeFullName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public string FormulaPropertyTypeFullName
        {
            get => _formulaPropertyTypeFullName;
            set
            {
                if (_formulaPropertyTypeFullName != value)
                {
                    DeepDebugNotifyPropertyChanging(_formulaPropertyTypeFullName);
                    _formulaPropertyTypeFullName = value;
                    Validate();
                    FirePropertyChanged("FormulaPropertyTypeFullName");
                }
            }
        }

        private void ValidateFormulaPropertyTypeFullName()
        {
            string nameValidationMessage = null;
            SetValidationError("FormulaPropertyTypeFullName", nameValidationMessage);
        }

        public string GetConfiguration()
        {
            var xDoc = new XDocument();
            var xElement = new XElement("FormulaConfiguration");
            // XElement.SetAttributeValue with a null value adds no attribute, so an unset name
            // yields a bare FormulaConfiguration element.
            xElement.SetAttributeValue("FormulaPropertyTypeFullName", FormulaPropertyTypeFullName);
            xDoc.Add(xElement);
            // Called after the root is added to the document, so overrides write into an element
            // already in place. The base version adds nothing.
            AppendConfigurationToXml(xElement);
            return xDoc.ToString();
        }

        protected virtual void AppendConfigurationToXml(XElement parentElement)
        {
        }

        /// <summary>
        /// Virtual so subclasses can include their own parts in the check; here it returns IsValid.
        /// </summary>
        public virtual bool SelfAndChildrenAreValid
        {
            get
            {
                return IsValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Every read of IsValid first calls PropagateDialogValidation and only then
                // returns the base result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
    }
}
