using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Viewmodel for the ViewData <see cref="FormReferenceQueryInstanceIdViewData"/>.
    /// </summary>
    [ViewModel(typeof(FormReferenceQueryInstanceIdViewData))]
    public class FormReferenceQueryInstanceIdViewModel : ViewModel
    {
        #region ControlName Property

        private string _controlName;

        /// <summary>
        /// Provides read access to the name of the control.
        /// </summary>
        public string ControlName
        {
            // This view model only reads data. Its setters are internal, there is no validation
            // and no CopyToViewData.
            get { return _controlName; }
            internal set
            {
                if (_controlName != value)
                {
                    _controlName = value;

                    FirePropertyChanged("ControlName");
                }
            }
        }

        #endregion

        #region QueryInstanceId Property

        private EntityId _queryInstanceId;

        /// <summary>
        /// Provides read access to the id of the <i>query instance</i>.
        /// </summary>
        public EntityId QueryInstanceId
        {
            get
            {
                return _queryInstanceId;
            }
            internal set
            {
                EntityId oldValue = _queryInstanceId;
                _queryInstanceId = value;

                // A new id that differs only in version raises no change event, while a change to
                // or from null does.
                if (oldValue == null && _queryInstanceId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId))
                {
                    FirePropertyChanged("QueryInstanceId");
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates a new instance of the <see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormReferenceQueryInstanceIdViewModel"/> class.
        /// </summary>
        public FormReferenceQueryInstanceIdViewModel()
        {
        }

        /// <summary>
        /// Fills the view model with the given ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData create the view model with.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FormReferenceQueryInstanceIdViewData formReferenceQueryInstanceIdViewData = (FormReferenceQueryInstanceIdViewData)viewData;

            ControlName = formReferenceQueryInstanceIdViewData.ControlName;
            QueryInstanceId = formReferenceQueryInstanceIdViewData.QueryInstanceId;
            // ReferenceKind is set after the id, so ReferenceKind listeners already see the new
            // QueryInstanceId.
            ReferenceKind = formReferenceQueryInstanceIdViewData.ReferenceKind;
        }

        /// <summary>
        /// Determines all entity ids to observe.
        /// </summary>
        /// <returns>All entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this entity and the query instance id, skipping either when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (QueryInstanceId != null)
            {
                yield return QueryInstanceId;
            }
        }

        #region ReferenceKind Prtoperty

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormReferenceKind _referenceKind;

        /// <summary>
        /// Provides read access to the kind of form reference.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormReferenceKind ReferenceKind
        {
            get { return _referenceKind; }
            internal set
            {
                if (_referenceKind != value)
                {
                    _referenceKind = value;

                    FirePropertyChanged("ReferenceKind");
                }
            }
        }

        #endregion
    }
}
