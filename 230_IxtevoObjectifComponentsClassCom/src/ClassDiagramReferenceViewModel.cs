/*
 * View model for a reference to a class diagram. It carries the diagram's name and id, the name,
 * id and hierarchy of its stereotype, a sort order for sub-elements and a sub-element list.
 * CopyFromViewData loads five of these values from ClassDiagramReferenceViewData, but
 * CopyToViewData writes back only the two ids. Setting either id, or changing the hierarchy,
 * re-runs Validate, which passes a null message to SetValidationError for each of six property
 * names. The class reports itself as a reference view model and observes its own id, the
 * stereotype id and the diagram id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassDiagramReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ClassDiagramReferenceViewModel : ValidatingViewModel
    {
        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private TreeViewSortCriteria _subElementsSortCriteria;

        private string _name;

        private EntityId _classDiagramId;

        private string _stereoTypeHierarchy;

        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();

        public ClassDiagramReferenceViewModel()
        {
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }

            // Unlike the id setters, this setter does not call Validate.
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Internal set, so code outside the assembly can only read the name; no Validate call
            // here.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // Validate runs on every assignment, before the change test. Because && binds tighter
            // than ||, the test reads (oldValue == null && new != null) || (oldValue != null &&
            // !EqualsIgnoreVersion). So null to null raises nothing, null to an id raises
            // StereoTypeId, and from an existing id it raises only when EqualsIgnoreVersion
            // returns false.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassDiagramReferenceViewData)viewData;
            StereoTypeName = data.StereoTypeName;
            // The setters run in this order, so a single copy runs Validate from StereoTypeId,
            // from ClassDiagramId and, if the value changed, from StereoTypeHierarchy.
            StereoTypeId = data.StereoTypeId;
            Name = data.Name;
            ClassDiagramId = data.ClassDiagramId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields up to three ids and skips each one that is null; with only EntityId set, the
        /// sequence has one item.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (ClassDiagramId != null)
            {
                yield return ClassDiagramId;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public EntityId ClassDiagramId
        {
            get
            {
                return _classDiagramId;
            }

            // Follows the same rules as StereoTypeId: Validate runs on every assignment, and the
            // notification fires only on a version-insensitive change.
            set
            {
                var oldValue = _classDiagramId;
                _classDiagramId = value;
                Validate();
                if (oldValue == null && _classDiagramId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_classDiagramId))
                {
                    FirePropertyChanged("ClassDiagramId");
                }
            }
        }

        /// <summary>
        /// Runs the six validators in a fixed order; each one passes null as the message for its
        /// own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateName();
            ValidateClassDiagramId();
            ValidateSubElementsSortCriteria();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateStereoTypeName()
        {
            const string result = null;
            SetValidationError("StereoTypeName", result);
        }

        private void ValidateStereoTypeId()
        {
            const string result = null;
            SetValidationError("StereoTypeId", result);
        }

        private void ValidateClassDiagramId()
        {
            const string result = null;
            SetValidationError("ClassDiagramId", result);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the two ids flow back; names, hierarchy and sort criteria stay as the view data
            // already holds them.
            var data = (ClassDiagramReferenceViewData)viewData;
            data.StereoTypeId = StereoTypeId;
            data.ClassDiagramId = ClassDiagramId;
        }

        private void ValidateName()
        {
            const string result = null;
            SetValidationError("Name", result);
        }

        private void ValidateSubElementsSortCriteria()
        {
            const string result = null;
            SetValidationError("SubElementsSortCriteria", result);
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Only a changed value triggers Validate and the notification.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            const string result = null;
            SetValidationError("StereoTypeHierarchy", result);
        }

        /// <summary>
        /// Yields exactly one item, the ClassDiagramId as stored.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ClassDiagramId;
        }

        public override bool IsReferenceViewModel
        {
            get
            {
                return true;
            }
        }
    }
}
