/*
 * Holds the editable name and stereotype hierarchy of one "all users" entry and keeps them in step
 * with DefaultAllUserViewData in both directions. Each setter stores a differing value, runs
 * Validate and then raises PropertyChanged. Listeners are therefore notified only after the
 * validation state for the new value has been set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(DefaultAllUserViewData))]
    public class DefaultAllUserViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeHierarchy;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;

                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    Validate();

                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Runs both per-property checks in turn. Each passes a null result to SetValidationError
        /// under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }

        /// <summary>
        /// Assigns through the setters, so each differing value triggers Validate and
        /// PropertyChanged. The cast throws InvalidCastException if a different ViewData type is
        /// passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var defaultAllUserViewData = (DefaultAllUserViewData)viewData;
            Name = defaultAllUserViewData.Name;
            StereoTypeHierarchy = defaultAllUserViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Writes the two current values back into the same view data type. This is the reverse of
        /// CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var defaultAllUserViewData = (DefaultAllUserViewData)viewData;
            defaultAllUserViewData.Name = Name;
            defaultAllUserViewData.StereoTypeHierarchy = StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields this entry's EntityId only when one is set, so an entry without an id yields
        /// nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
