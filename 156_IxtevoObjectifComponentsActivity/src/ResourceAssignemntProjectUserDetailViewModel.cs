/*
 * Holds a project id, a timestamp and a dictionary of extra values for one resource assignment
 * detail, all filled from its view data in CopyFromViewData. The values are read through
 * properties or a string indexer, where a dictionary entry overrides the named properties. The
 * setters are internal, so changes come only from within the assembly. The observed entity ids
 * include the project id, so this model depends on that project as well as on its own entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ResourceAssignemntProjectUserDetailViewData))]
    public class ResourceAssignemntProjectUserDetailViewModel: ViewModel {
        private Dictionary<string, object> _additionalValues;
        private EntityId _projectId;
        private DateTime _timeStamp;

        public ResourceAssignemntProjectUserDetailViewModel() { }

        /// <summary>
        /// Gets additional values, e.g. static attributes
        /// </summary>
        public Dictionary<string, object> AdditionalValues {
            get { return _additionalValues; }
            // The comparison is by reference; a new dictionary raises both "AdditionalValues" and
            // "Item[]" so that indexer bindings refresh.
            private set {
                if(_additionalValues != value) {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the value of a custom attribute
        /// </summary>
        public object this[string index] {
            // The dictionary is checked first, so an entry named "ProjectId" or "TimeStamp" hides
            // the real property; any other missing key gives null.
            get {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                if (index == "ProjectId")
                    return ProjectId;
                if (index == "TimeStamp")
                    return TimeStamp;
                return null;
            }
        }

        /// <summary>
        /// Copy the given viewdata into the viewmodel
        /// </summary>
        /// <param name="viewData">viewData to copy from</param>
        protected override void CopyFromViewData(ViewData viewData) {
            ResourceAssignemntProjectUserDetailViewData concreteViewData = (ResourceAssignemntProjectUserDetailViewData)viewData;
            ProjectId = concreteViewData.ProjectId;
            TimeStamp = concreteViewData.TimeStamp;
            AdditionalValues = concreteViewData.AdditionalValues;
        }

        /// <summary>
        /// Gets a list of EntityIds that this viewmodel depends on
        /// </summary>
        /// <returns>list of EntityIds that this viewmodel depends on</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Yields up to two ids, this model's EntityId and then ProjectId, skipping whichever
            // is null.
            if (this.EntityId != null) {
                yield return EntityId;
            }
            if (this.ProjectId != null) {
                yield return ProjectId;
            }
        }

        public EntityId ProjectId {
            get => _projectId;

            // The value is always stored. "ProjectId" fires only when the id goes from null to
            // set, or when it points to another entity ignoring version, so a version-only change
            // stays silent. "Item[]" is raised on every assignment.
            internal set {
                var old = _projectId;
                _projectId = value;
                if((old == null && _projectId != null) || (old != null && !old.EqualsIgnoreVersion(_projectId))) {
                    FirePropertyChanged("ProjectId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        public DateTime TimeStamp {
            get => _timeStamp;

            internal set {
                // Equal timestamps raise nothing; a change raises both "TimeStamp" and "Item[]".
                if(_timeStamp != value) {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
