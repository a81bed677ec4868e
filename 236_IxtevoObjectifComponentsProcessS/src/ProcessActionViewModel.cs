/*
 * Holds one action of a process state or transition as an editable view model, copying invoke
 * time, position, type name and XML configuration to and from ProcessActionViewData. After the
 * data is copied in, LoadActionType finds the matching type in the parent's ActionTypes catalog,
 * clones it and fills the clone from the stored XML, so ActionType becomes the editable form of
 * the configuration. When data is copied back out, a present ActionType is serialized again and
 * replaces the raw XML. Each property setter runs Validate and then raises a change notification,
 * and does so only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// A viewmodel for the transition condition, action.
    /// </summary>
    [ViewModel(typeof(ProcessActionViewData))]
    public class ProcessActionViewModel : ValidatingViewModel
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessActionViewModel"/> class.
        /// </summary>
        public ProcessActionViewModel()
        {
        }
        #endregion

        #region Public Properties

        #region InvokeType
        private InvokeType _invokeType;

        /// <summary>
        /// When the action is invoked.
        /// </summary>
        public InvokeType InvokeType
        {
            get
            {
                return _invokeType;
            }

            set
            {
                // Comparing first means that assigning the same value, as CopyFromViewData does
                // when the data is unchanged, does not re-run Validate or raise a notification.
                if (_invokeType != value)
                {
                    _invokeType = value;
                    Validate();
                    FirePropertyChanged("InvokeType");
                }
            }
        }

        /// <summary>
        /// Passes a null message for InvokeType; no rule restricts the value here.
        /// </summary>
        private void ValidateInvokeType()
        {
            string validationMessage = null;
            SetValidationError("InvokeType", validationMessage);
        }
        #endregion

        #region Position
        private long _position;

        /// <summary>
        /// Position of the action.
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }

            set
            {
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        private void ValidatePosition()
        {
            string validationMessage = null;
            SetValidationError("Position", validationMessage);
        }
        #endregion

        #region Configuration
        private string _xmlConfiguration;

        /// <summary>
        /// Configuration of the action as XML.
        /// </summary>
        public string XmlConfiguration
        {
            get
            {
                return _xmlConfiguration;
            }

            set
            {
                if (_xmlConfiguration != value)
                {
                    _xmlConfiguration = value;
                    Validate();
                    FirePropertyChanged("XmlConfiguration");
                }
            }
        }

        private void ValidateXmlConfiguration()
        {
            string validationMessage = null;
            SetValidationError("XmlConfiguration", validationMessage);
        }
        #endregion
        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs every per-property validator in turn, so a change to any one property refreshes all
        /// five entries, including the ActionType entry, whose own setter does not call Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateInvokeType();
            ValidatePosition();
            ValidateXmlConfiguration();
            ValidateFullTypeName();
            ValidateActionType();
        }
        #endregion

        #region Copy methods

        /// <summary>
        /// Assigns through the public setters, so each differing value triggers Validate and a
        /// change notification; ActionType is not read from the view data and is rebuilt separately
        /// by LoadActionType.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessActionViewData)viewData;

            InvokeType = data.InvokeType;
            Position = data.Position;
            XmlConfiguration = data.XmlConfiguration;
            FullTypeName = data.FullTypeName;
            
        }

        /// <summary>
        /// When ActionType is set, the saved XML comes from ActionType.SaveAsXml, so edits made
        /// through the type model win over XmlConfiguration. With no ActionType the XmlConfiguration
        /// just copied is kept.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessActionViewData)viewData;
            data.InvokeType = InvokeType;
            data.Position = Position;
            data.XmlConfiguration = XmlConfiguration;
            data.FullTypeName = FullTypeName;


            if (ActionType != null)
            {
                data.XmlConfiguration = ActionType.SaveAsXml();
            }
            else
            {
                data.XmlConfiguration = XmlConfiguration;
            }
        }

        /// <summary>
        /// Yields EntityId as the single observed id, or nothing when EntityId is null, giving an
        /// empty sequence instead of a null entry.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region FullTypeName

        private string _fullTypeName;

        /// <summary>
        /// Type of action.
        /// </summary>
        public string FullTypeName
        {
            get
            {
                return _fullTypeName;
            }

            set
            {
                if (_fullTypeName != value)
                {
                    _fullTypeName = value;
                    Validate();
                    this.FirePropertyChanged("FullTypeName");
                }
            }
        }

        private void ValidateFullTypeName()
        {
            string validationMessage = null;
            SetValidationError("FullTypeName", validationMessage);
        }

        #endregion

        /// <summary>
        /// Must run after FullTypeName and XmlConfiguration are set and after the parent's
        /// ActionTypes are populated, because it reads all of them; the transition model's
        /// CopyFromViewData calls it in that order.
        /// </summary>
        public void LoadActionType()
        {
            ProcessConfigurationTypeModel type = null;

            // Both parent kinds are checked with separate ifs, and whichever matches supplies the
            // ActionTypes catalog. Matching uses exact, case-sensitive string equality on
            // FullTypeName and the first match wins, so if a catalog holds two entries with the
            // same name, only the first is used.
            if (ParentViewModel is ProcessTransitionConfigurationModel)
            {
                var p = (ProcessTransitionConfigurationModel)ParentViewModel;
                type = p.ActionTypes.FirstOrDefault(at => at.FullTypeName == this._fullTypeName);
            }

            if (ParentViewModel is ProcessStateConfigurationModel)
            {
                var p = (ProcessStateConfigurationModel)ParentViewModel;
                type = p.ActionTypes.FirstOrDefault(at => at.FullTypeName == this._fullTypeName);
            }

            // With no match the method returns without touching ActionType, so a previously loaded
            // ActionType is kept.
            if (type != null)
            {
                // Cloning leaves the catalog entry, shared by all actions, untouched; only the
                // copy receives this action's deserialized XML, so two actions of the same type
                // can hold different configurations.
                var clonedType = type.Clone() as ProcessConfigurationTypeModel;
                var cfg = ConfigurationType.DeserializeFromXml(_xmlConfiguration);
                clonedType.LoadConfigurationType(cfg);
                ActionType = clonedType;
            }
        }

        #region ActionType

        private ProcessConfigurationTypeModel _actionType;

        /// <summary>
        /// Type of action.
        /// </summary>
        public ProcessConfigurationTypeModel ActionType
        {
            get
            {
                return _actionType;
            }

            set
            {
                // Reference comparison, so assigning a different but equal-looking model still
                // counts as a change and re-parents it.
                if (!ReferenceEquals(_actionType, value))
                {
                    _actionType = value;

                    // Makes this action the parent of the type model, skipping the call when that
                    // is already so.
                    if (_actionType != null && !ReferenceEquals(_actionType.ParentViewModel, this))
                    {
                        _actionType.SetParentViewModel(this);
                    }

                    FirePropertyChanged("ActionType");
                }
            }
        }

        /// <summary>
        /// Asks for a change notification with a null property name, which under the
        /// INotifyPropertyChanged convention tells bindings to re-read every property.
        /// </summary>
        public void RefreshProperties()
        {
            FirePropertyChanged(null);
        }

        private void ValidateActionType()
        {
            string validationMessage = null;
            SetValidationError("ActionType", validationMessage);
        }

        #endregion
    }
}
