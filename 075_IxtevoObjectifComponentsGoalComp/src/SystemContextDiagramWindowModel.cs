/*
 * Adds the hand-written members of the diagram window view model. These are a local-time copy of
 * the revision time kept current by the RevisionDateTime setter, a display name built from it, and
 * the StereoTypeHierarchy property, which CopyFromViewData fills and Validate checks.
 */
using System;

using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    public partial class SystemContextDiagramWindowModel
    {
        public const string ThisFullName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel";

        private DateTime _localRevisionDateTime;

        public DateTime LocalRevisionDateTime
        {
            get { return _localRevisionDateTime; }            
        }

        public string AlternativePaneContentName 
        {
            // Outside revision mode this is just Name. In revision mode, with Name "Plan", it
            // becomes "Plan (" plus the local time formatted in the current culture plus ")".
            get { return IsRevisionViewModel ? Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")" : Name; }
        }

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy // SystemContextDiagramWindowData.StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Validates and notifies only when the text differs.
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }
        #endregion StereoTypeHierarchy
    }
}
