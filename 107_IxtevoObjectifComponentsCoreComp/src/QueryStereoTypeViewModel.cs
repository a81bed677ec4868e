/*
 * Carries a name and an Objectif type string for a QueryStereoTypeViewData, round-tripping both
 * through CopyFromViewData and CopyToViewData. Setters ignore equal strings, rerun Validate on
 * both properties, then raise the change event. Only the model's own entity id, when set, is
 * observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(QueryStereoTypeViewData))]
    public class QueryStereoTypeViewModel : ValidatingViewModel
    {
        #region Data
        private string _name;
        private string _objectifType;

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so setting "Task" twice raises the event only the
                // first time.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string ObjectifType
        {
            get { return _objectifType; }
            set
            {
                if (_objectifType != value)
                {
                    string oldValue = _objectifType;
                    _objectifType = value;
                    Validate();
                    FirePropertyChanged("ObjectifType");
                }
            }
        }
        #endregion
        /// <summary>
        /// Called from both setters, so each edit revalidates Name and ObjectifType alike.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateObjectifType();
        }
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }
        private void ValidateObjectifType()
        {
            string error = null;
            SetValidationError("ObjectifType", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            QueryStereoTypeViewData init = (QueryStereoTypeViewData)viewData;
            // Copying in uses the setters, so a change event fires only for values that differ
            // from what the model already holds.
            Name = init.Name;
            ObjectifType = init.ObjectifType;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            QueryStereoTypeViewData init = (QueryStereoTypeViewData)viewData;
            // Writes the properties directly into the view data object without firing events.
            init.Name = Name;
            init.ObjectifType = ObjectifType;

        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An empty sequence results when EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
