/*
 * Keeps the editable state of one associated project user: an entity id and a full-name string
 * copied from its view data. CopyFromViewData loads both values through the setters, so each
 * change re-runs Validate and raises a property notification. CopyToViewData writes back only the
 * id, and GetObservedEntityIds reports the ids this model depends on.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region using

    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

    #endregion

    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseAssociatedProjectUserViewData))]
    public class TestCaseAssociatedProjectUserViewModel : ValidatingViewModel
    {

        /// <summary>
        /// Changes to this id are detected with EqualsIgnoreVersion, not by reference.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _projectUserId;
        private string _databaseUserFullName;


        public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectUserId
        {
            get { return _projectUserId; }
            // Validate runs on every assignment, even an unchanged one. The notification fires
            // only when the id goes from null to non-null, or when the old non-null id fails
            // EqualsIgnoreVersion against the new one. Null over null raises nothing, and an id
            // that EqualsIgnoreVersion counts as equal replaces the stored instance silently.
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                if (oldValue == null && _projectUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId))
                {
                    FirePropertyChanged(nameof(ProjectUserId));
                }
            }
        }

        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            // String equality, so assigning the same text again skips both validation and
            // notification.
            set
            {
                if (_databaseUserFullName != value)
                {
                    string oldValue = _databaseUserFullName;
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(DatabaseUserFullName));
                }
            }
        }

        /// <summary>
        /// Runs from both setters; each check hands SetValidationError its property name and a null
        /// message.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectUserId();
            ValidateDatabaseUserFullName();
        }

        private void ValidateProjectUserId()
        {
            string message = null;
            SetValidationError(nameof(ProjectUserId), message);
        }

        private void ValidateDatabaseUserFullName()
        {
            string message = null;
            SetValidationError(nameof(DatabaseUserFullName), message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            TestCaseAssociatedProjectUserViewData testCaseAssociatedProjectUser = (TestCaseAssociatedProjectUserViewData)viewData;
            ProjectUserId = testCaseAssociatedProjectUser.ProjectUserId;
            DatabaseUserFullName = testCaseAssociatedProjectUser.DatabaseUserFullName;
        }

        /// <summary>
        /// Only ProjectUserId flows back; DatabaseUserFullName is loaded from view data but never
        /// written to it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseAssociatedProjectUserViewData testCaseAssociatedProjectUser = (TestCaseAssociatedProjectUserViewData)viewData;
            testCaseAssociatedProjectUser.ProjectUserId = ProjectUserId;
        }

        /// <summary>
        /// Lazy iterator yielding this model's EntityId and then ProjectUserId, skipping nulls. For
        /// example, a null EntityId with a set ProjectUserId yields just one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ProjectUserId != null)
            {
                yield return ProjectUserId;
            }
        }
    }
}
