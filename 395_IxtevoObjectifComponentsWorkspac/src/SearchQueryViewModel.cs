/*
 * Holds display-only search query details: a name, object type and stereotype text, a stereotype
 * hierarchy, and the query type and stereotype ids. Every setter is internal, so outside this
 * assembly the values change only through CopyFromViewData. Each setter raises a change
 * notification only when the value actually changes. There is no validation here, because the
 * class derives from ViewModel. GetObservedEntityIds lists the ids this model depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(SearchQueryViewData))]
    public class SearchQueryViewModel : ViewModel {

        private String _name;
        private String _queryObjectifType;
        private String _queryStereoType;
        private EntityId _queryTypeId;
        private String _stereoTypeHierarchy;
        private EntityId _stereoTypeId;

        public String Name {
            get { return _name; }
            internal set {
                // String comparison is by content, so assigning the same name again raises
                // nothing. The other string setters in this class behave the same way.
                if (_name != value) {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public String QueryObjectifType {
            get { return _queryObjectifType; }
            internal set {
                if (_queryObjectifType != value) {
                    _queryObjectifType = value;
                    FirePropertyChanged(nameof(QueryObjectifType));
                }
            }
        }

        public String QueryStereoType {
            get { return _queryStereoType; }
            internal set {
                if (_queryStereoType != value) {
                    _queryStereoType = value;
                    FirePropertyChanged(nameof(QueryStereoType));
                }
            }
        }

        public EntityId QueryTypeId {
            get { return _queryTypeId; }
            internal set {
                EntityId oldValue = _queryTypeId;
                // The id is always stored, even when only its version differs from the old one.
                _queryTypeId = value;
                // Notifies on a change from null to an id, or when ids differ ignoring version.
                // For example, going from id 7 at version 1 to id 7 at version 3 stays silent.
                if (oldValue == null && _queryTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_queryTypeId))) {
                    FirePropertyChanged(nameof(QueryTypeId));
                }
            }
        }

        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            internal set {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Same rule as QueryTypeId: a version-only change is stored but not announced.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public String StereoTypeHierarchy {
            get { return _stereoTypeHierarchy; }
            internal set {
                if (_stereoTypeHierarchy != value) {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public SearchQueryViewModel() {
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var vd = (SearchQueryViewData)viewData;
            // Notifications fire in this assignment order, one per property that actually changed.
            // Reloading identical text values fires none of them.
            Name = vd.Name;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            QueryObjectifType = vd.QueryObjectifType;
            QueryStereoType = vd.QueryStereoType;
            // For an id that only differs in its version, the newer version is still kept.
            QueryTypeId = vd.QueryTypeId;
            StereoTypeId = vd.StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) { yield return EntityId; }
            // Yields up to three ids and skips nulls, so a query with neither id set observes only
            // its own id.
            if (QueryTypeId != null) { yield return QueryTypeId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }


    }
}
