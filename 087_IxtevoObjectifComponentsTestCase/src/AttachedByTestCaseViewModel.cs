/*
 * Holds the display state of one test case in an attached-by list: its name, stereotype name and
 * id, current state name, id and icon. CopyFromViewData is the only writer in this class. It
 * pushes each AttachedByTestCaseViewData value through an internal setter, and the setter calls
 * FirePropertyChanged only when the value changes. No CopyToViewData override exists here, so
 * values flow from view data into the model and not back. The id fields also feed
 * GetObservedEntityIds, and TestCaseId alone feeds GetDevianceCommandContextEntityIds.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels {
    [ViewModel( typeof( AttachedByTestCaseViewData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic )]
    public class AttachedByTestCaseViewModel : ViewModel {

        private string _testCaseName;
        public string TestCaseName { 
            get {
                return _testCaseName;
            }
            internal set {
                // String != compares contents, so assigning an equal string fires nothing, while
                // null to a non-null string, or the reverse, counts as a change.
                if (_testCaseName != value) {
                    _testCaseName = value;
                    FirePropertyChanged("TestCaseName");
                }
            }
        }

        private string _testCaseStereoTypeName;
        public string TestCaseStereoTypeName { 
            get {
                return _testCaseStereoTypeName;
            }
            internal set {
                if (_testCaseStereoTypeName != value) {
                    _testCaseStereoTypeName = value;
                    FirePropertyChanged("TestCaseStereoTypeName");
                }
            }
        }

        private byte[] _testCaseCurrentStateIcon;
        public byte[] TestCaseCurrentStateIcon { 
            get {
                return _testCaseCurrentStateIcon;
            }
            internal set {
                // Arrays compare by reference here: a new array holding the same bytes still
                // fires, while bytes changed inside the current array fire nothing.
                if (_testCaseCurrentStateIcon != value) {
                    _testCaseCurrentStateIcon = value;
                    FirePropertyChanged("TestCaseCurrentStateIcon");
                }
            }
        }

        private EntityId _testCaseId;
        public EntityId TestCaseId { 
            get {
                return _testCaseId;
            }
            internal set {
                // The new id is stored before the check, so even when no event fires the field
                // holds the new instance. Null to null fires nothing, and null to an id always
                // fires. From a non-null id the outcome rests on EqualsIgnoreVersion, so two ids
                // it reports as equal swap without an event.
                var currentValue = _testCaseId;
                _testCaseId = value;
                if (((currentValue == null) && (_testCaseId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_testCaseId)))) {
                    FirePropertyChanged("TestCaseId");
                }
            }
        }

        private EntityId _testCaseStereoTypeId;
        public EntityId TestCaseStereoTypeId { 
            get {
                return _testCaseStereoTypeId;
            }
            internal set {
                var currentValue = _testCaseStereoTypeId;
                _testCaseStereoTypeId = value;
                if (((currentValue == null) && (_testCaseStereoTypeId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_testCaseStereoTypeId)))) {
                    FirePropertyChanged("TestCaseStereoTypeId");
                }
            }
        }

        private EntityId _testCaseCurrentStateId;
        public EntityId TestCaseCurrentStateId { 
            get {
                return _testCaseCurrentStateId;
            }
            internal set {
                var currentValue = _testCaseCurrentStateId;
                _testCaseCurrentStateId = value;
                if (((currentValue == null) && (_testCaseCurrentStateId != null)) ||
                    ((currentValue != null) && (!currentValue.EqualsIgnoreVersion(_testCaseCurrentStateId)))) {
                    FirePropertyChanged("TestCaseCurrentStateId");
                }
            }
        }

        private string _testCaseCurrentStateName;
        public string TestCaseCurrentStateName { 
            get {
                return _testCaseCurrentStateName;
            }
            internal set {
                if (_testCaseCurrentStateName != value) {
                    _testCaseCurrentStateName = value;
                    FirePropertyChanged("TestCaseCurrentStateName");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData) {
            // A view data of any other type makes this cast throw InvalidCastException. Each
            // assignment goes through a setter, so a refresh carrying unchanged values fires no
            // events for them.
            var typedViewData = (AttachedByTestCaseViewData)viewData;
            TestCaseName = typedViewData.TestCaseName;
            TestCaseStereoTypeName = typedViewData.TestCaseStereoTypeName;
            TestCaseCurrentStateIcon = typedViewData.TestCaseCurrentStateIcon;
            TestCaseId = typedViewData.TestCaseId;
            TestCaseStereoTypeId = typedViewData.TestCaseStereoTypeId;
            TestCaseCurrentStateId = typedViewData.TestCaseCurrentStateId;
            TestCaseCurrentStateName = typedViewData.TestCaseCurrentStateName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // The iterator is lazy, so ids are read when the sequence is enumerated, not when this
            // is called. Order is the inherited EntityId, then the test case, stereotype and
            // current state ids, each left out when null; with all four null the sequence is
            // empty.
            if (EntityId != null) {
                yield return EntityId;
            }
            if (TestCaseId != null) {
                yield return TestCaseId;
            }
            if (TestCaseStereoTypeId != null) {
                yield return TestCaseStereoTypeId;
            }
            if (TestCaseCurrentStateId != null) {
                yield return TestCaseCurrentStateId;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            // Unlike GetObservedEntityIds, this makes no null check: the sequence always has
            // exactly one element, which is null while TestCaseId is unset.
            yield return TestCaseId;
        }

    }
}
