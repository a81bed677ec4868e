/*
 * Holds the user's settings for creating requirements from a word document: a heading level and a
 * list of section items. Changing HeadingLevel re-runs validation before it raises its change
 * event. The sections sit in a ViewModelCollection that bindings see as a read-only observable
 * collection. Items are added through CreateItemInSections, AddChild or CopyFromViewData.
 * CopyFromViewData reads both settings from ImportRequirementsFromWordSettingsViewData, and
 * CopyToViewData writes both back, so the settings round-trip to the view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(ImportRequirementsFromWordSettingsViewData))]
    public class ImportRequirementsFromWordSettingsViewModel : ValidatingViewModel
    {

        /// <summary>
        /// Stored as a long with no range enforced here, because ValidateHeadingLevel accepts any
        /// value.
        /// </summary>
        private long _headingLevel;

        public long HeadingLevel
        {
            get
            {
                return _headingLevel;
            }
            set
            {
                if (_headingLevel != value)
                {
                    _headingLevel = value;
                    // Validation runs before the change event, so listeners that react to
                    // HeadingLevel see errors that are already up to date.
                    Validate();
                    FirePropertyChanged("HeadingLevel");
                }
            }
        }

        /// <summary>
        /// The editable list behind Sections. The read-only wrapper built in the constructor
        /// reflects every change made here.
        /// </summary>
        private readonly ViewModelCollection<ImportRequirementsFromWordSectionViewModel> _sections = new ViewModelCollection<ImportRequirementsFromWordSectionViewModel>();

        public ReadOnlyObservableCollection<ImportRequirementsFromWordSectionViewModel> Sections
        { get; private set; }

        /// <summary>
        /// Add new item to <see cref="Sections" />
        /// </summary>
        /// <param name="localInitialization"><see langword="true"/> in case of first (new) initialization of item.
        /// Local initialization is done instead of copying item from server.</param>
        public ImportRequirementsFromWordSectionViewModel CreateItemInSections(bool localInitialization)
        {
            ImportRequirementsFromWordSectionViewModel item;
            // A local item gets InitNew with this model's EntityId and this model as parent.
            // Otherwise ViewModelService sets it up. Either way the item is appended to Sections
            // and returned.
            if (localInitialization)
            {
                item = new ImportRequirementsFromWordSectionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ImportRequirementsFromWordSectionViewModel>(this);
            }
            _sections.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes item from <see cref="Sections" />
        /// </summary>
        public void RemoveItemFromSections(ImportRequirementsFromWordSectionViewModel item)
        {
            _sections.Remove(item);
        }

        /// <summary>
        /// Re-runs both validators. Each one sets its property's error to null, so a pass clears
        /// any errors stored under "HeadingLevel" and "Sections".
        /// </summary>
        protected override void Validate()
        {
            ValidateHeadingLevel();
            ValidateSections();
        }

        private void ValidateHeadingLevel()
        {
            string errorMessage = null;
            SetValidationError("HeadingLevel", errorMessage);
        }

        private void ValidateSections()
        {
            string errorMessage = null;
            SetValidationError("Sections", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Adds every section item to the children, so the framework can reach each one through
            // this model.
            children.AddRange(_sections.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Sections":
                    // Appends the child during tree building; the parent link is set just after,
                    // for every property name.
                    _sections.Add((ImportRequirementsFromWordSectionViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportRequirementsFromWordSettingsViewData myViewData = (ImportRequirementsFromWordSettingsViewData)viewData;
            // HeadingLevel is assigned through its setter, so a changed value triggers Validate;
            // the sections are then synced with the view data's list.
            HeadingLevel = myViewData.HeadingLevel;
            _sections.CopyFromViewDataCollection(this, myViewData.Sections);

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ImportRequirementsFromWordSettingsViewData myViewData = (ImportRequirementsFromWordSettingsViewData)viewData;
            myViewData.HeadingLevel = HeadingLevel;
            // Builds a fresh view data collection from the current sections, so the view data
            // mirrors the list at the time of the copy.
            myViewData.Sections = _sections.GetViewDataCollection<ImportRequirementsFromWordSectionViewData>();

        }

        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ImportRequirementsFromWordSettingsViewModel()
        {
            // Wraps the backing collection once, at construction. Sections therefore always
            // reflects _sections and is never null.
            Sections = new ReadOnlyObservableCollection<ImportRequirementsFromWordSectionViewModel>(_sections);
        }
    }
}
