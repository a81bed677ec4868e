/*
 * Presents a test case shown inside a test-case node: its name, description, query-only flag,
 * stereotype, identifier and current state. Name, Description and IsQueryOnly have public setters
 * that rerun Validate over all properties before notifying. The stereotype, identifier and state
 * properties have internal setters that only notify, and the two EntityId properties notify only
 * when the id differs ignoring its version. CopyFromViewData loads all nine values from
 * TestCaseNodeTestCaseViewData, while CopyToViewData writes back just the three publicly settable
 * ones. GetObservedEntityIds yields this model's id together with its stereotype and current-state
 * ids when they are present.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    [ViewModel(typeof(TestCaseNodeTestCaseViewData))]
    public class TestCaseNodeTestCaseViewModel: ValidatingViewModel
    {
        public TestCaseNodeTestCaseViewModel() { }

        /// <summary>
        /// 説明文
        /// 1行以上の説明文を記述します。
        /// </summary>
        string _description;

        /// <summary>
        /// Description
        /// 説明文
        /// 1行以上の説明文を記述します。
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // String equality here is ordinal, and null and empty are distinct values, so
                // switching from null to an empty description counts as a change.
                if (_description == value) return;
                _description = value;
                Validate();
                FirePropertyChanged("Description");
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        string _name;

        /// <summary>
        /// Name
        /// 名前
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value) return;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        string _stereoTypeName;

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // This internal setter does not call Validate and only raises a notification; within
            // this class it is assigned only in CopyFromViewData.
            internal set
            {
                if (_stereoTypeName == value) return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }

        EntityId _stereoTypeId;

        /// <summary>
        /// StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The field is stored even when no notification follows, so a new version of the
                // same id is kept silently.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies when an id appears where there was none, or when the old id differs
                // from the new one ignoring version. For example, replacing an id with the same
                // entity at a newer version stores it without raising a PropertyChanged event.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Checks all nine properties, including those with internal setters that never call
        /// Validate themselves; their entries are refreshed whenever Description, Name or
        /// IsQueryOnly changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateIdentifier();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
        }

        /// <summary>
        /// Every Validate method in this class passes a null message for its property name, so none
        /// of them rejects a value.
        /// </summary>
        void ValidateDescription()
        {
            string errorMessage = null;
            SetValidationError("Description", errorMessage);
        }

        void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            SetValidationError("IsQueryOnly", errorMessage);
        }

        /// <summary>
        /// このテストケースを、他のテストケース、ユーザーストーリーなどからの参照のみの使用とする。
        /// </summary>
        bool _isQueryOnly;

        /// <summary>
        /// 参照専用
        /// このテストケースを、他のテストケース、ユーザーストーリーなどからの参照のみの使用とする。
        /// </summary>
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly == value) return;
                _isQueryOnly = value;
                Validate();
                FirePropertyChanged("IsQueryOnly");
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type.
            var data = (TestCaseNodeTestCaseViewData)viewData;

            // Every value goes through its setter, so only values that differ from the current
            // ones raise notifications, and only the three public setters also revalidate.
            Description = data.Description;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            IsQueryOnly = data.IsQueryOnly;
            Identifier = data.Identifier;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Description, Name and IsQueryOnly are written back; the stereotype, identifier
            // and state values already in the view data are left as they were.
            var data = (TestCaseNodeTestCaseViewData)viewData;
            data.Description = Description;
            data.Name = Name;
            data.IsQueryOnly = IsQueryOnly;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Up to three ids are yielded, each only when set: this model's own id, its stereotype
            // id and its current-state id. For example, a model with only a stereotype id yields
            // just that one.
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (CurrentStateId != null) yield return CurrentStateId;
        }

        /// <summary>
        /// 項目識別子
        /// </summary>
        string _identifier;

        /// <summary>
        /// Identifier
        /// 項目識別子
        /// </summary>
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            internal set
            {
                if (_identifier == value) return;
                _identifier = value;
                FirePropertyChanged("Identifier");
            }
        }

        void ValidateIdentifier()
        {
            string errorMessage = null;
            SetValidationError("Identifier", errorMessage);
        }
        /// <summary>
        /// The setter compares by reference, so a new array with identical bytes still counts as a
        /// change and notifies.
        /// </summary>
        byte[] _currentStateIcon;

        /// <summary>
        /// 現在の状態のアイコン
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                if (_currentStateIcon == value) return;
                _currentStateIcon = value;
                FirePropertyChanged("CurrentStateIcon");
            }
        }
        string _currentStateName;

        /// <summary>
        /// 現在の状態の名前
        /// </summary>
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName == value) return;
                _currentStateName = value;
                FirePropertyChanged("CurrentStateName");
            }
        }

        /// <summary>
        /// 現在の状態
        /// </summary>
        EntityId _currentStateId;

        /// <summary>
        /// CurrentStateId
        /// 現在の状態
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            internal set
            {
                // Follows the same rule as StereoTypeId: it notifies on a change from null to an
                // id, or on a different id ignoring version, and stores the value in every case.
                var oldValue = _currentStateId;
                _currentStateId = value;
                if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
        }

        void ValidateCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        void ValidateCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
        }
    }
}
