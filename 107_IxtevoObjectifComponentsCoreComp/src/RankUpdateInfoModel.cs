/*
 * Carries a list of entity ids and a rank to apply to them, kept in step with a
 * RankUpdateInfoData. Setters run Validate over both properties before raising their change event,
 * and the copy methods move both values in the same order. The list travels by reference in both
 * directions, so the model and the view data end up sharing one instance.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(RankUpdateInfoData))]
    public class RankUpdateInfoModel : ValidatingViewModel
    {
        #region Data
        private List<EntityId> _entitiesToUpdate;
        private long _rankToSet;

        public List<EntityId> EntitiesToUpdate
        {
            get { return _entitiesToUpdate; }
            set
            {
                // Change is detected by reference, not by content. Adding items to the current
                // list raises nothing, while assigning a new list with the same ids still
                // revalidates and raises the event.
                if (!ReferenceEquals(_entitiesToUpdate, value))
                {
                    List<EntityId> oldValue = _entitiesToUpdate;
                    _entitiesToUpdate = value;
                    Validate();
                    FirePropertyChanged("EntitiesToUpdate");
                }
            }
        }

        public long RankToSet
        {
            get { return _rankToSet; }
            set
            {
                // RankToSet starts at 0, so copying a rank of 0 into a fresh model changes nothing
                // and fires no event.
                if (_rankToSet != value)
                {
                    long oldValue = _rankToSet;
                    _rankToSet = value;
                    Validate();
                    FirePropertyChanged("RankToSet");
                }
            }
        }

        #endregion
        protected override void Validate()
        {
            ValidateEntitiesToUpdate();
            ValidateRankToSet();
        }
        private void ValidateEntitiesToUpdate()
        {
            string error = null;
            SetValidationError("EntitiesToUpdate", error);
        }
        private void ValidateRankToSet()
        {
            string error = null;
            SetValidationError("RankToSet", error);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            RankUpdateInfoData init = (RankUpdateInfoData)viewData;
            EntitiesToUpdate = init.EntitiesToUpdate;
            RankToSet = init.RankToSet;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            RankUpdateInfoData init = (RankUpdateInfoData)viewData;
            // Assigns the same list object, so later edits to it through either side are seen by
            // both.
            init.EntitiesToUpdate = EntitiesToUpdate;
            init.RankToSet = RankToSet;

        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
