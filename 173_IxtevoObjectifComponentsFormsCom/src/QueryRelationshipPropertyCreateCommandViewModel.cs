/*
 * A view model describing a command that creates a query relationship property: a name, an
 * optional form id with its context stereotype id, and the accepted entity type and stereotype.
 * Name and the two form ids are loaded from the view data and can also be assigned later through
 * the Set...Info methods. The accepted-entity values are written straight to their fields by
 * SetAcceptedEntityInfo, so only assignment through their public setters raises notifications for
 * them. The form ids notify only when the id changes without regard to version. Both form ids are
 * added to the observed entities whenever they are set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(QueryRelationshipPropertyCreateCommandViewData))]
    public class QueryRelationshipPropertyCreateCommandViewModel : ViewModel
    {
        #region FormId
        private EntityId _formId;
        /// <summary>
        /// Gets or sets the 'FormId' property value.
        /// </summary>
        public EntityId FormId
        {
            get { return _formId; }
            internal set
            {
                // The new value is always stored, but the notification depends on the comparison
                // below. Example: replacing an id with the same id at a newer version stores the
                // new one and raises nothing.
                var oldValue = _formId;
                _formId = value;
                // && binds tighter than ||: it notifies when going from null to a value, or when a
                // previous value differs from the new one ignoring version. Null replaced by null
                // raises nothing.
                if (oldValue == null && _formId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_formId))
                    FirePropertyChanged("FormId");
            }
        }
        #endregion

        #region FormContextStereoTypeId
        private EntityId _formContextStereoTypeId;
        /// <summary>
        /// Gets or sets the 'FormContextStereoTypeId' property value.
        /// </summary>
        public EntityId FormContextStereoTypeId
        {
            get { return _formContextStereoTypeId; }
            internal set
            {
                // Same rule as FormId: always stored, notified only on a version-independent
                // change.
                var oldValue = _formContextStereoTypeId;
                _formContextStereoTypeId = value;
                if (oldValue == null && _formContextStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_formContextStereoTypeId))
                    FirePropertyChanged("FormContextStereoTypeId");
            }
        }
        #endregion
        
        #region Name
        private string _name;
        /// <summary>
        /// Gets or sets the 'Name' property value.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        public QueryRelationshipPropertyCreateCommandViewModel()
        {

        }

        /// <summary>
        /// Only name and form ids come from the view data; the accepted-entity values are not read
        /// here, and there is no write-back override.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var @this = (QueryRelationshipPropertyCreateCommandViewData)viewData;
            FormId = @this.FormId;
            FormContextStereoTypeId = @this.FormContextStereoTypeId;
            Name = @this.Name;
        }
        /// <summary>
        /// Yields up to three ids in a fixed order (own, form, form context stereotype), skipping
        /// any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (FormId != null)
                yield return FormId;
            if (FormContextStereoTypeId != null)
                yield return FormContextStereoTypeId;
        }
        #region AcceptedEntityTypeName

        private string _acceptedEntityTypeName;
        /// <summary>
        /// Gets or sets the value of the accepted entity type to query
        /// </summary>
        public string AcceptedEntityTypeName
        {
            get { return _acceptedEntityTypeName; }
            set
            {
                // An equal string returns early, so no notification is raised.
                if (_acceptedEntityTypeName == value)
                {
                    return;
                }
                _acceptedEntityTypeName = value;
                FirePropertyChanged("AcceptedEntityTypeName");
            }
        }

        #endregion

        #region AcceptedStereoTypeHierarchy
        private string _acceptedStereoTypeHierarchy;
        /// <summary>
        /// Gets the accepted stereo type hierachy as a comma-separated list of ids (first is this, the following the super stereo types in hierarchic order)
        /// </summary>
        public string AcceptedStereoTypeHierarchy
        {
            get { return _acceptedStereoTypeHierarchy; }
            set
            {
                if (_acceptedStereoTypeHierarchy == value)
                {
                    return;
                }
                _acceptedStereoTypeHierarchy = value;
                FirePropertyChanged("AcceptedStereoTypeHierarchy");
            }
        }
        #endregion

        #region AcceptedStereoTypeName
        private string _acceptedStereoTypeName;

        /// <summary>
        /// Gets or sets the 'AcceptedStereoTypeName' property value.
        /// </summary>
        public string AcceptedStereoTypeName
        {
            get { return _acceptedStereoTypeName; }
            set
            {
                if (_acceptedStereoTypeName == value)
                {
                    return;
                }
                _acceptedStereoTypeName = value;
                FirePropertyChanged("AcceptedStereoTypeName");
            }
        }

        #endregion

        #region AcceptedStereoTypeEntityId

        private EntityId _acceptedStereoTypeEntityId;

        /// <summary>
        /// Gets or sets the 'AcceptedStereoTypeEntityId' property value.
        /// </summary>
        public EntityId AcceptedStereoTypeEntityId
        {
            get { return _acceptedStereoTypeEntityId; }
            set
            {
                // There is no equality check, so every assignment notifies, even with the same id.
                _acceptedStereoTypeEntityId = value;
                FirePropertyChanged("AcceptedStereoTypeEntityId");
            }
        }

        #endregion
        /// <summary>
        /// Writes the fields directly and bypasses the setters, so none of these four values raises
        /// PropertyChanged. Bindings on them will not refresh from this call alone.
        /// </summary>
        public virtual void SetAcceptedEntityInfo(string acceptedEntityTypeName, string acceptedStereoTypeHierarchy, string acceptedStereoTypeName, EntityId acceptedStereoTypeEntityId)
        {
            _acceptedEntityTypeName = acceptedEntityTypeName;
            _acceptedStereoTypeHierarchy = acceptedStereoTypeHierarchy;
            _acceptedStereoTypeName = acceptedStereoTypeName;
            _acceptedStereoTypeEntityId = acceptedStereoTypeEntityId;
        }
        public virtual void SetGenericCommandInfo(string name, string acceptedEntityTypeName, string acceptedStereoTypeHierarchy, string acceptedStereoTypeName, EntityId acceptedStereoTypeEntityId)
        {
            // The accepted values are set without notification; Name then goes through its setter
            // and notifies if it changed.
            SetAcceptedEntityInfo(acceptedEntityTypeName, acceptedStereoTypeHierarchy, acceptedStereoTypeName, acceptedStereoTypeEntityId);
            Name = name;
        }
        public virtual void SetFormCommandInfo(string name, EntityId formId, EntityId contextStereoId, string acceptedEntityTypeName, string acceptedStereoTypeHierarchy, string acceptedStereoTypeName, EntityId acceptedStereoTypeEntityId)
        {
            // After the silent accepted-entity update, the name and both form ids go through their
            // setters. The form ids therefore use the version-ignoring comparison, and
            // contextStereoId becomes FormContextStereoTypeId.
            SetAcceptedEntityInfo(acceptedEntityTypeName, acceptedStereoTypeHierarchy, acceptedStereoTypeName, acceptedStereoTypeEntityId);
            Name = name;
            FormId = formId;
            FormContextStereoTypeId = contextStereoId;
        }
    }
}
