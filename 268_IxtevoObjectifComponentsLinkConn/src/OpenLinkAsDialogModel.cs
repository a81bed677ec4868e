/*
 * Holds three dialog values: a go-to-definition flag, a name and a diagram-link flag. The
 * view-model framework loads them from OpenLinkAsDialogData and writes them back there. Each
 * setter ignores an unchanged value; otherwise it stores the value, reruns the whole Validate pass
 * over all three properties, and raises a change notification named by a string literal. Every
 * per-property check passes a null error key. The model reports its own entity id as the observed
 * id and its owner's entity id as the deviance command context, each only when set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels
{
    [ViewModel(typeof(OpenLinkAsDialogData))]
    public class OpenLinkAsDialogModel : ValidatingViewModel
    {
        #region private fields

        private bool _openAsGoToDefinitionElement;
        private string _name;
        private bool _isDiagramLink;

        #endregion

        #region construction / finalization

        public OpenLinkAsDialogModel()
        {
        }

        #endregion

        #region OpenAsGoToDefinitionElement property

        public bool OpenAsGoToDefinitionElement
        {
            get
            {
                return _openAsGoToDefinitionElement;
            }

            set
            {
                // Only a real change goes on. Validate runs before FirePropertyChanged, so bound
                // views read the refreshed error state when they react to the notification.
                if (_openAsGoToDefinitionElement != value)
                {
                    var oldValue = _openAsGoToDefinitionElement;
                    _openAsGoToDefinitionElement = value;
                    Validate();
                    FirePropertyChanged("OpenAsGoToDefinitionElement");
                }
            }
        }

        #endregion

        #region ValidatingViewModel

        /// <summary>
        /// All three checks run together, so a change to any one property refreshes the error
        /// entries of all three, not just its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateOpenAsGoToDefinitionElement();
            ValidateName();
            ValidateIsDiagramLink();
        }


        private void ValidateOpenAsGoToDefinitionElement()
        {
            string errorMessageKey = null;
            // This string must equal the name given to FirePropertyChanged, so that the error
            // entry and the notification refer to the same property.
            SetValidationError("OpenAsGoToDefinitionElement", errorMessageKey);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = ((OpenLinkAsDialogData)viewData);

            // Loading goes through the setters, so each value that differs reruns the full
            // validation pass and raises its own notification. A single load can therefore fire up
            // to three notifications and three validation passes.
            OpenAsGoToDefinitionElement = data.OpenAsGoToDefinitionElement;
            Name = data.Name;
            IsDiagramLink = data.IsDiagramLink;
        }

        /// <summary>
        /// Writes OpenAsGoToDefinitionElement, Name and IsDiagramLink back to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = ((OpenLinkAsDialogData)viewData);

            data.OpenAsGoToDefinitionElement = OpenAsGoToDefinitionElement;
            data.Name = Name;
            data.IsDiagramLink = IsDiagramLink;
        }

        /// <summary>
        /// Yields zero or one id: the model's own EntityId, when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region Name property

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Strings are compared by value, so setting an equal name does nothing. Null and
                // the empty string count as different values, so switching between them does
                // notify.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateName()
        {
            string errorMessageKey = null;
            SetValidationError("Name", errorMessageKey);
        }

        #endregion

        #region IsDiagramLink property

        public bool IsDiagramLink
        {
            get
            {
                return _isDiagramLink;
            }

            set
            {
                if (_isDiagramLink != value)
                {
                    var oldValue = _isDiagramLink;
                    _isDiagramLink = value;
                    Validate();
                    FirePropertyChanged("IsDiagramLink");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other checks: the flag carries no rule and always gets a null error
        /// key.
        /// </summary>
        private void ValidateIsDiagramLink()
        {
            string errorMessageKey = null;
            SetValidationError("IsDiagramLink", errorMessageKey);
        }

        #endregion

        /// <summary>
        /// Deviance commands get the owner's entity id as their context rather than the model's own
        /// id. Nothing is yielded when OwnerEntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (OwnerEntityId != null)
            {
                yield return OwnerEntityId;
            }
        }
    }
}
