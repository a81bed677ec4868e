/*
 * Holds an element path and identifier edited against an ElementLocatorViewData, and copies both
 * in and out in the same order. Each setter stores the new string, reruns Validate over both
 * properties and then raises a change event, so listeners see validation state that already
 * reflects the new value. Only the model's own entity id is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementLocatorViewData))]
    public class ElementLocatorViewModel : ValidatingViewModel
    {
        #region Data
        private string _elementPath;
        private string _elementIdentifier;

        public string ElementPath
        {
            get { return _elementPath; }
            set
            {
                // Strings compare by value, so assigning an equal but distinct string does
                // nothing, and null over null is also skipped.
                if (_elementPath != value)
                {
                    string oldValue = _elementPath;
                    _elementPath = value;
                    Validate();
                    FirePropertyChanged("ElementPath");
                }
            }
        }

        public string ElementIdentifier
        {
            get { return _elementIdentifier; }
            set
            {
                if (_elementIdentifier != value)
                {
                    string oldValue = _elementIdentifier;
                    _elementIdentifier = value;
                    Validate();
                    FirePropertyChanged("ElementIdentifier");
                }
            }
        }
        #endregion
        /// <summary>
        /// Rechecks both properties on any change, not just the one that was set.
        /// </summary>
        protected override void Validate()
        {
            ValidateElementPath();
            ValidateElementIdentifier();
        }
        private void ValidateElementPath()
        {
            string error = null;
            SetValidationError("ElementPath", error);
        }
        private void ValidateElementIdentifier()
        {
            string error = null;
            SetValidationError("ElementIdentifier", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            ElementLocatorViewData init = (ElementLocatorViewData)viewData;
            // Goes through the public setters, so each copied value triggers Validate and a change
            // event only if it differs from the current one.
            ElementPath = init.ElementPath;
            ElementIdentifier = init.ElementIdentifier;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            ElementLocatorViewData init = (ElementLocatorViewData)viewData;
            init.ElementPath = ElementPath;
            init.ElementIdentifier = ElementIdentifier;

        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null, so an unbound model observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
