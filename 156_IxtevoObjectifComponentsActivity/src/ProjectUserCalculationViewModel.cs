using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Binds this view model to ProjectUserCalculationViewData; one row for a project user with its
    /// configured values and extra rows.
    /// </summary>
    [ViewModelAttribute(typeof(ProjectUserCalculationViewData))]
    public class ProjectUserCalculationViewModel : ViewModel
    {
        #region Private Fields

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private Dictionary<string, object> _additionalValues;
        private EntityId _userId;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a dictionary with values that should be shown as additional values in filters and calculations. The dictionary contains
        /// values for every column that is defined in the json configuration. The key represents the column name and the value
        /// represents the value of the column.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Indexer

        public object this[string index]
        {
            get
            {
                // A configured column named "UserId" hides the UserId property; without it,
                // "UserId" still resolves for old configurations.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // Fallback for old json configurations that still refer to the values defined in this class
                if (index == "UserId")
                {
                    return UserId;
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets a collection of child rows for a treegrid view. Contains all generated views calculations that are defined in the json configuration.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            var resultChildren = new List<ViewModel>();
            resultChildren.AddRange(_additionalChildRows.Cast<ViewModel>());

            return resultChildren;
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConcrete = (ProjectUserCalculationViewData)viewData;

            // UserId is set before the rows and values are copied, so GetObservedEntityIds reports
            // the current user once the copy has finished.
            this.UserId = viewDataConcrete.UserId;
            _additionalChildRows.CopyFromViewDataCollection(this, viewDataConcrete.AdditionalChildRows);
            AdditionalValues = viewDataConcrete.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // Both the row's own entity and the user it points to are watched; a null id is
            // skipped rather than yielded.
            if (this.UserId != null)
            {
                yield return this.UserId;
            }
        }

        /// <summary>
        /// Gets the user of this ProjectUserCalculationViewModel.
        /// </summary>
        public EntityId UserId
        {
            get { return _userId; }
            internal set
            {
                EntityId oldValue = _userId;
                _userId = value;

                // Changes only in version are ignored for the UserId notification, but "Item[]"
                // fires on every set.
                if ((oldValue == null && _userId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
                FirePropertyChanged("Item[]");
            }
        }
    }
}
