/*
 * Represents one context element of a query instance as a child of a QueryInstanceDialogModel,
 * holding the element's id and name plus the name of its context. SetContextElement or
 * CopyFromViewData fill these three values through their setters, and each setter runs Validate
 * before announcing a change. The id setter compares ids while ignoring versions. CopyToViewData
 * returns only the element name and id. GetObservedEntityIds adds the element id next to the view
 * model's own id.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(QueryInstanceContextElementViewData))]
    public class QueryInstanceContextElementViewModel : ValidatingViewModel
    {
        #region Public Properties

        /// <summary>
        /// Casts the inherited ParentViewModel. A null parent yields null, and a parent of another
        /// type throws InvalidCastException.
        /// </summary>
        public QueryInstanceDialogModel DialogModel
        {
            get { return (QueryInstanceDialogModel)base.ParentViewModel; }
        }

        private string _elementName;
        public string ElementName
        {
            get
            {
                return _elementName;
            }
            set
            {
                if (_elementName != value)
                {
                    var oldValue = _elementName;
                    _elementName = value;
                    Validate();
                    FirePropertyChanged("ElementName");
                }
            }
        }

        private EntityId _elementId;
        public EntityId ElementId
        {
            get
            {
                return _elementId;
            }
            set
            {
                // The id is stored and validated on every assignment, but the event fires only for
                // a real identity change: from null to an id, or from an id to one that
                // EqualsIgnoreVersion rejects. Assigning the same id with a newer version updates
                // the field without an event.
                var oldValue = _elementId;
                _elementId = value;
                Validate();
                if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged("ElementId");
                }
            }


        }

        private string _contextName;
        public string ContextName
        {
            get
            {
                return _contextName;
            }
            set
            {
                if (_contextName != value)
                {
                    var oldValue = _contextName;
                    _contextName = value;
                    Validate();
                    FirePropertyChanged("ContextName");
                }
            }
        }

        /// <summary>
        /// Evaluated afresh from WorkspaceService on each read; this class raises no
        /// PropertyChanged for it.
        /// </summary>
        public bool IsOrgContext
        { get { return WorkspaceService.GetActiveOrganization() != null; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the id first, then the element name, then the context name. Each goes through its
        /// setter, so every change validates and notifies.
        /// </summary>
        internal void SetContextElement(EntityId contextEntityId, string contextEntityName, string contextName)
        {
            this.ElementId = contextEntityId;
            this.ElementName = contextEntityName;
            this.ContextName = contextName;
        }

        #endregion

        #region Constructor

        public QueryInstanceContextElementViewModel()
        {
        }

        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateElementName();
            ValidateElementId();
            ValidateContextName();
        }

        private void ValidateElementName()
        {
            string validationError = null;
            SetValidationError("ElementName", validationError);
        }
        private void ValidateElementId()
        {
            string validationError = null;
            SetValidationError("ElementId", validationError);
        }
        private void ValidateContextName()
        {
            string validationError = null;
            SetValidationError("ContextName", validationError);
        }

        #endregion

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (QueryInstanceContextElementViewData)viewData;
            this.ElementName = data.ElementName;
            this.ElementId = data.ElementId;
            this.ContextName = data.ContextName;

            // Runs once more after loading, so the error state matches the loaded values even when
            // the string setters saw no change.
            Validate();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // ContextName is not written back; only the element name and id travel to the view
            // data.
            var data = (QueryInstanceContextElementViewData)viewData;
            data.ElementName = this.ElementName;
            data.ElementId = this.ElementId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (this.ElementId != null)
                yield return this.ElementId;
        }
        #endregion
    }
}
