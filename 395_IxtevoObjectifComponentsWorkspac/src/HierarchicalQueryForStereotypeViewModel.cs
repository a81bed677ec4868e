/*
 * Edits how a hierarchical query is offered as a command on a stereotype: context menu group,
 * weight, icon and a German and an English label. On load, CopyFromViewData copies the stored
 * fields and parses the localization XML into the two editable labels. It also defaults an empty
 * menu group. On save, CopyToViewData writes the fields back and rebuilds the XML from the two
 * labels. Most setters revalidate and then notify, and the context menu group is the only property
 * with a real validation rule. IsValid runs PropagateDialogValidation before it reads the base
 * result.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>Represents the HierarchicalQueryForStereotype.</summary>
    [ViewModel(typeof(HierarchicalQueryForStereotypeViewData))]
    public class HierarchicalQueryForStereotypeViewModel : ValidatingViewModel
    {
        #region fields
        private string _commandContextMenuGroupName;
        private long _commandContextMenuWeight;
        private string _commandEnglishLocalization;
        private string _commandGermanLocalization;
        private byte[] _commandIcon;
        private string _commandLocalizations;
        private EntityId _hierarchicalQueryId;
        private string _name;
        #endregion

        #region properties
        /// <summary>
        /// Returns the base validity without the PropagateDialogValidation step that the overridden
        /// IsValid performs.
        /// </summary>
        public bool BaseIsValid
        {
            get
            {
                return base.IsValid;
            }
        }

        /// <summary>Gets or sets the command context menu group name.</summary>
        public string CommandContextMenuGroupName
        {
            get
            {
                return this._commandContextMenuGroupName;
            }
            set
            {
                // String inequality compares by value, so assigning equal text triggers neither
                // validation nor a notification.
                if(this._commandContextMenuGroupName != value)
                {
                    this._commandContextMenuGroupName = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandContextMenuGroupName");
                }
            }
        }

        /// <summary>Gets or sets the command context menu weight.</summary>
        public long CommandContextMenuWeight
        {
            get
            {
                return this._commandContextMenuWeight;
            }
            set
            {
                if(this._commandContextMenuWeight != value)
                {
                    this._commandContextMenuWeight = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandContextMenuWeight");
                }
            }
        }

        /// <summary>
        /// Transient string which is editable by the user. Gets or sets the command english localization. 
        /// </summary>
        public string CommandEnglishLocalization
        {
            get
            {
                return this._commandEnglishLocalization;
            }
            set
            {
                if(this._commandEnglishLocalization != value)
                {
                    this._commandEnglishLocalization = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandEnglishLocalization");
                }
            }
        }

        /// <summary>
        /// Transient string which is editable by the user. Gets or sets the command german localization. 
        /// </summary>
        public string CommandGermanLocalization
        {
            get
            {
                return this._commandGermanLocalization;
            }
            set
            {
                if(this._commandGermanLocalization != value)
                {
                    this._commandGermanLocalization = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandGermanLocalization");
                }
            }
        }

        /// <summary>Gets or sets the command icon.</summary>
        public byte[] CommandIcon
        {
            get
            {
                return this._commandIcon;
            }
            set
            {
                // Arrays compare by reference, so a new array holding the same bytes still counts
                // as a change, while editing the current array in place fires nothing.
                if(this._commandIcon != value)
                {
                    this._commandIcon = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandIcon");
                }
            }
        }

        /// <summary>
        /// Xml string which contains all localizations for this command.
        /// This contains all (german and english) localizations, whereas
        /// CommandGermanLocalization and CommandEnglishLocalization are 
        /// only the englisch and german ones (which are bound to the GUI).
        /// </summary>
        public string CommandLocalizations
        {
            get
            {
                return this._commandLocalizations;
            }
            set
            {
                if(this._commandLocalizations != value)
                {
                    this._commandLocalizations = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandLocalizations");
                }
            }
        }

        /// <summary>Gets or sets the hierarchical query id.</summary>
        public EntityId HierarchicalQueryId
        {
            get
            {
                return this._hierarchicalQueryId;
            }
            set
            {
                // The field is written and Validate runs on every assignment, even an unchanged
                // one; only the notification below is gated.
                EntityId old = this._hierarchicalQueryId;
                this._hierarchicalQueryId = value;
                this.Validate();
                // Fires when the id goes from null to non-null or differs ignoring version. For
                // example, replacing an id with one that differs only in version updates the field
                // silently, and null to null fires nothing.
                if(old == null && this._hierarchicalQueryId != null || old != null && !old.EqualsIgnoreVersion(this._hierarchicalQueryId))
                {
                    this.FirePropertyChanged("HierarchicalQueryId");
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                // Runs on every read, before the base result is returned.
                this.PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>Gets or sets the name.</summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            // Unlike the other setters, this one does not call Validate; it only notifies.
            internal set
            {
                if(this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region constructors
        /// <summary>Initializes a new instance of the <see cref="HierarchicalQueryForStereotypeViewModel"/> class.</summary>
        public HierarchicalQueryForStereotypeViewModel()
        {
        }
        #endregion

        #region helper
        /// <summary>
        /// Wraps the two labels in a UserDefinedCommandLocalizations and returns its XML;
        /// CopyToViewData uses this to rebuild CommandLocalizations.
        /// </summary>
        private string BuildAndSerializeLocalizations(string germanLocalization, string englishLocalization)
        {
            UserDefinedCommandLocalizations localizations = new UserDefinedCommandLocalizations()
            {
                GermanLocalization = germanLocalization,
                EnglishLocalization = englishLocalization
            };

            return localizations.ToXml();
        }
        #endregion

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.CopyFromViewData"/>
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            HierarchicalQueryForStereotypeViewData data = (HierarchicalQueryForStereotypeViewData)viewData;

            // Each assignment goes through its setter, so Validate runs once per changed property
            // during loading.
            this.Name = data.Name;
            this.HierarchicalQueryId = data.HierarchicalQueryId;
            this.CommandContextMenuGroupName = data.CommandContextMenuGroupName;
            this.CommandContextMenuWeight = data.CommandContextMenuWeight;
            this.CommandLocalizations = data.CommandLocalizations;
            this.CommandIcon = data.CommandIcon;

            // Both label fields are written through out parameters, bypassing their setters, so no
            // Validate or per-property notification happens for them. The two FirePropertyChanged
            // calls below supply the notifications instead.
            this.DeserializeLocalizations(this.CommandLocalizations, out this._commandGermanLocalization, out this._commandEnglishLocalization);

            FirePropertyChanged(nameof(CommandEnglishLocalization));
            FirePropertyChanged(nameof(CommandGermanLocalization));

            // An empty or null group name from the view data becomes "ManipulativeCommands".
            // Because this goes through the setter, Validate reruns with a non-empty name and the
            // group-name check no longer yields a message.
            if (string.IsNullOrEmpty(CommandContextMenuGroupName))
            { 
                CommandContextMenuGroupName = "ManipulativeCommands";
            }
        }

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.CopyToViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            HierarchicalQueryForStereotypeViewData data = (HierarchicalQueryForStereotypeViewData)viewData;

            // Name is not written back; it only flows from view data into the view model.
            data.HierarchicalQueryId = this.HierarchicalQueryId;
            data.CommandContextMenuGroupName = this.CommandContextMenuGroupName;
            data.CommandContextMenuWeight = this.CommandContextMenuWeight;
            data.CommandLocalizations = this.CommandLocalizations;
            data.CommandIcon = this.CommandIcon;
            // The XML is rebuilt from just the German and English labels, so no other content of
            // the loaded XML is carried into the view data.
            data.CommandLocalizations = BuildAndSerializeLocalizations(CommandGermanLocalization, CommandEnglishLocalization);
        }

        /// <summary>
        /// Both outputs start as empty strings, so null or empty XML, a parse failure, or a null
        /// parse result all leave the labels empty rather than null.
        /// </summary>
        private void DeserializeLocalizations(string localizationsXml, out string germanLocalization, out string englishLocalization)
        {
            germanLocalization = string.Empty;
            englishLocalization = string.Empty;

            if (string.IsNullOrEmpty(localizationsXml))
            {
                return;
            }

            UserDefinedCommandLocalizations localizations = null;

            try
            {
                // Any exception thrown by FromXml is swallowed, and the labels keep their empty
                // defaults.
                localizations = UserDefinedCommandLocalizations.FromXml(localizationsXml);
            }
            catch
            {    
                // do nothing here, GermanLocalization as well as EnglishLocalization will be initialized correctly
            }

            if (localizations == null)
            {
                return;
            }

            // After a successful parse, the labels take whatever the object holds, which can
            // include null.
            germanLocalization = localizations.GermanLocalization;
            englishLocalization = localizations.EnglishLocalization;
        }

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id first and then the query id, each only when it is set.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (HierarchicalQueryId != null)
            {
                yield return HierarchicalQueryId;
            }
        }

        #region validation
        /// <summary>
        /// Runs on every setter call that validates, covering all properties. Only the context menu
        /// group check can produce a message.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateHierarchicalQueryId();
            this.ValidateCommandContextMenuGroupName();
            this.ValidateCommandContextMenuWeight();
            this.ValidateCommandLocalizations();
            this.ValidateCommandIcon();
            this.ValidateCommandEnglishLocalization();
            this.ValidateCommandGermanLocalization();
        }

        private void ValidateCommandContextMenuGroupName()
        {
            string errorMessage = null;

            // Example: a group name of "" or null records the localized error, while
            // "ManipulativeCommands" leaves the message null.
            if (string.IsNullOrEmpty(this._commandContextMenuGroupName))
            {
                errorMessage = LocalizationService.Localize("StereoTypesViewDialog_HierarchicalQueries_Error_ContextMenuGroupNotSet");
            }

            this.SetValidationError("CommandContextMenuGroupName", errorMessage);
        }

        private void ValidateCommandContextMenuWeight()
        {
            string errorMessage = null;

            // No rule applies to the weight, so any long value, including zero or a negative one,
            // passes.
            this.SetValidationError("CommandContextMenuWeight", errorMessage);
        }

        private void ValidateCommandEnglishLocalization()
        {
            string errorMessage = null;

            this.SetValidationError("CommandEnglishLocalization", errorMessage);
        }

        private void ValidateCommandGermanLocalization()
        {
            string errorMessage = null;

            this.SetValidationError("CommandGermanLocalization", errorMessage);
        }

        private void ValidateCommandIcon()
        {
            string errorMessage = null;

            this.SetValidationError("CommandIcon", errorMessage);
        }

        private void ValidateCommandLocalizations()
        {
            string errorMessage = null;

            this.SetValidationError("CommandLocalizations", errorMessage);
        }

        private void ValidateHierarchicalQueryId()
        {
            string errorMessage = null;

            this.SetValidationError("HierarchicalQueryId", errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;

            this.SetValidationError("Name", errorMessage);
        }
        #endregion
    }
}
