/*
 * Carries four query browser settings: the entity id to preload, a setting key, whether to load
 * that entity's children, and a nullable flag about the context. All four are copied both from and
 * to QueryBrowserInfoData. Each setter stores the value, reruns Validate for all four properties,
 * then raises change notification. The preloaded entity id is also reported as an observed entity
 * next to the model's own EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(QueryBrowserInfoData))]
    public class QueryBrowserInfoModel : ValidatingViewModel
    {
        private EntityId _preLoadedEntityId;
        private string _entityToPreloadSettingKey;
        private bool _loadPreloadedEntityChildren;
        private System.Nullable<bool> _contextIsSource;

        public QueryBrowserInfoModel()
        {

        }

        public EntityId PreLoadedEntityId
        {
            get { return _preLoadedEntityId; }
            set
            {
                // Always stores and validates. Notification is sent for null to an id, or for an
                // id to a value that EqualsIgnoreVersion does not report as equal; assigning null
                // when the id is already null sends nothing.
                var oldValue = _preLoadedEntityId;
                _preLoadedEntityId = value;
                Validate();
                if (oldValue == null && _preLoadedEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_preLoadedEntityId))
                    FirePropertyChanged("PreLoadedEntityId");
            }
        }

        protected override void Validate()
        {
            ValidatePreLoadedEntityId();
            ValidateEntityToPreloadSettingKey();
            ValidateLoadPreloadedEntityChildren();
            ValidateContextIsSource();
        }

        private void ValidatePreLoadedEntityId()
        {
            string validationMessage = null;
            SetValidationError("PreLoadedEntityId", validationMessage);
        }

        /// <summary>
        /// Setters run one by one, so each value that differs triggers a Validate of all four
        /// properties and its own notification. The cast throws for any other view data type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (QueryBrowserInfoData)viewData;
            PreLoadedEntityId = data.PreLoadedEntityId;
            EntityToPreloadSettingKey = data.EntityToPreloadSettingKey;
            LoadPreloadedEntityChildren = data.LoadPreloadedEntityChildren;
            ContextIsSource = data.ContextIsSource;
        }

        /// <summary>
        /// Writes all four values back, so a full round trip keeps every setting.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (QueryBrowserInfoData)viewData;
            data.PreLoadedEntityId = PreLoadedEntityId;
            data.EntityToPreloadSettingKey = EntityToPreloadSettingKey;
            data.LoadPreloadedEntityChildren = LoadPreloadedEntityChildren;
            data.ContextIsSource = ContextIsSource;
        }

        /// <summary>
        /// Yields the non-null ids among EntityId and PreLoadedEntityId, at most two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (PreLoadedEntityId != null)
                yield return PreLoadedEntityId;
        }

        public string EntityToPreloadSettingKey
        {
            get { return _entityToPreloadSettingKey; }
            set
            {
                // String != compares contents, so assigning an equal string built separately does
                // nothing.
                if (_entityToPreloadSettingKey != value)
                {
                    var oldValue = _entityToPreloadSettingKey;
                    _entityToPreloadSettingKey = value;
                    Validate();
                    FirePropertyChanged("EntityToPreloadSettingKey");
                }
            }
        }

        public bool LoadPreloadedEntityChildren
        {
            get { return _loadPreloadedEntityChildren; }
            set
            {
                if (_loadPreloadedEntityChildren != value)
                {
                    var oldValue = _loadPreloadedEntityChildren;
                    _loadPreloadedEntityChildren = value;
                    Validate();
                    FirePropertyChanged("LoadPreloadedEntityChildren");
                }
            }
        }

        private void ValidateEntityToPreloadSettingKey()
        {
            string validationMessage = null;
            SetValidationError("EntityToPreloadSettingKey", validationMessage);
        }

        private void ValidateLoadPreloadedEntityChildren()
        {
            string validationMessage = null;
            SetValidationError("LoadPreloadedEntityChildren", validationMessage);
        }
        
        public System.Nullable<bool> ContextIsSource
        {
            get { return _contextIsSource; }
            set
            {
                // bool? comparison treats null as separate from false, so clearing the flag to
                // null counts as a change.
                if (_contextIsSource != value)
                {
                    var oldValue = _contextIsSource;
                    _contextIsSource = value;
                    Validate();
                    FirePropertyChanged("ContextIsSource");
                }
            }
        }

        private void ValidateContextIsSource()
        {
            string validationMessage = null;
            SetValidationError("ContextIsSource", validationMessage);
        }
    }
}
