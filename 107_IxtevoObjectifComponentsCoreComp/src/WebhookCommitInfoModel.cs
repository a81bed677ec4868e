/*
 * Represents one commit reported by a webhook as a validating view model that holds author, IDs,
 * message, URL, timestamp, repository data, file lists and version-control fields, plus a child
 * collection of WebhookCommitReqIdentifiersModel items. CopyFromViewData fills it from a
 * WebhookCommitInfoData and CopyToViewData writes it back, property by property, with the child
 * collection converted through the ViewModelCollection. Each property setter that sees a different
 * value stores it, reruns the whole Validate pass and then raises PropertyChanged. Children come
 * in through CreateItemInWebhookCommitReqIdentifiers or the framework's AddChild, and GetChildren
 * reports them to the base class.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    
    /// <summary>
    /// The attribute pairs this view model with WebhookCommitInfoData, which is the type
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(WebhookCommitInfoData))]
    public class WebhookCommitInfoModel : ValidatingViewModel
    {

        /// <summary>
        /// Property: Gets or sets the author submitting the commit.
        /// </summary>
        public string Author
        {
            get => _author;
            set
            {
                // For strings, != compares contents, so setting an equal string held in a
                // different instance is ignored and neither validation nor a change notification
                // runs.
                if (_author != value)
                {
                    _author = value;
                    // Validate runs before FirePropertyChanged, so handlers of the change
                    // notification already see validation state computed with the new value.
                    // Validate checks all properties, not just this one.
                    Validate();
                    FirePropertyChanged(nameof(Author));
                }
            }
        }
        string _author;
        
        /// <summary>
        /// Property: Gets or sets the ID of the commit.
        /// </summary>
        public string CommitId
        {
            get => _commitId;
            set
            {
                if (_commitId != value)
                {
                    _commitId = value;
                    Validate();
                    FirePropertyChanged(nameof(CommitId));
                }
            }
        }
        string _commitId;
        
        /// <summary>
        /// Property: Gets or sets the ID of the commit's tree.
        /// </summary>
        public string CommitTreeId
        {
            get => _commitTreeId;
            set
            {
                if (_commitTreeId != value)
                {
                    _commitTreeId = value;
                    Validate();
                    FirePropertyChanged(nameof(CommitTreeId));
                }
            }
        }
        string _commitTreeId;
        
        /// <summary>
        /// Property: Gets or sets the message contained in the commit.
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                if (_message != value)
                {
                    _message = value;
                    Validate();
                    FirePropertyChanged(nameof(Message));
                }
            }
        }
        string _message;
        
        /// <summary>
        /// Property: Gets or sets the URL of the commit.
        /// </summary>
        public string Url
        {
            get => _url;
            set
            {
                if (_url != value)
                {
                    _url = value;
                    Validate();
                    FirePropertyChanged(nameof(Url));
                }
            }
        }
        string _url;
        
        /// <summary>
        /// Property: Gets or sets the timestamp when the commit was submitted.
        /// </summary>
        public System.DateTime Timestamp
        {
            get => _timestamp;
            set
            {
                // DateTime's != compares only the tick count and ignores Kind, so a UTC value and
                // a Local value with the same ticks count as equal and leave the stored Kind
                // unchanged.
                if (_timestamp != value)
                {
                    _timestamp = value;
                    Validate();
                    FirePropertyChanged(nameof(Timestamp));
                }
            }
        }
        System.DateTime _timestamp;
        
        /// <summary>
        /// Property: Contains the name of the repository.
        /// </summary>
        public string RepositoryName
        {
            get => _repositoryName;
            set
            {
                if (_repositoryName != value)
                {
                    _repositoryName = value;
                    Validate();
                    FirePropertyChanged(nameof(RepositoryName));
                }
            }
        }
        string _repositoryName;
        
        /// <summary>
        /// Property: Contains the ID of the repository.
        /// </summary>
        public string RepositoryId
        {
            get => _repositoryId;
            set
            {
                if (_repositoryId != value)
                {
                    _repositoryId = value;
                    Validate();
                    FirePropertyChanged(nameof(RepositoryId));
                }
            }
        }
        string _repositoryId;
        
        /// <summary>
        /// Property: Gets or sets the collects the commit information of files added for this commit.
        /// </summary>
        public List<string> Added
        {
            get => _added;
            set
            {
                // For List<string> this is a reference comparison. Changing items inside the
                // current list and assigning that same list again triggers nothing, while a new
                // list with identical items triggers validation and a notification.
                if (_added != value)
                {
                    _added = value;
                    Validate();
                    FirePropertyChanged(nameof(Added));
                }
            }
        }
        List<string> _added;
        
        /// <summary>
        /// Property: Gets or sets the collects the commit information of files removed for this commit.
        /// </summary>
        public List<string> Removed
        {
            get => _removed;
            set
            {
                if (_removed != value)
                {
                    _removed = value;
                    Validate();
                    FirePropertyChanged(nameof(Removed));
                }
            }
        }
        List<string> _removed;
        
        /// <summary>
        /// Property: Gets or sets the collects the commit information of files modified for this commit.
        /// </summary>
        public List<string> Modified
        {
            get => _modified;
            set
            {
                if (_modified != value)
                {
                    _modified = value;
                    Validate();
                    FirePropertyChanged(nameof(Modified));
                }
            }
        }
        List<string> _modified;

        /// <summary>
        /// Backing store for the child identifiers. It is readonly and only exposed through the
        /// read-only wrapper, so items are added via CreateItemInWebhookCommitReqIdentifiers or
        /// AddChild and removed via RemoveItemFromWebhookCommitReqIdentifiers.
        /// </summary>
        readonly ViewModelCollection<WebhookCommitReqIdentifiersModel> _webhookCommitReqIdentifiers = new ViewModelCollection<WebhookCommitReqIdentifiersModel>();

        /// <summary>
        /// Konstruktor. Initialisiert die ReadOnly-Referenzlisten
        /// </summary>
        public WebhookCommitInfoModel()
        {
            // The wrapper reflects later additions and removals on the backing collection, so
            // bindings to WebhookCommitReqIdentifiers see changes without this property ever being
            // reassigned.
            WebhookCommitReqIdentifiers = new ReadOnlyObservableCollection<WebhookCommitReqIdentifiersModel>(_webhookCommitReqIdentifiers);
        }

        /// <summary>
        /// Komposition: ReadOnly - List of Assigned References For Webhook
        /// </summary>
        public ReadOnlyObservableCollection<WebhookCommitReqIdentifiersModel> WebhookCommitReqIdentifiers { get; private set; }
        /// <summary>
        /// Methode: Um ein neues Element in allgemeine WebhookCommitReqIdentifiers hinzuzufügen. 
        /// </summary>
        /// <param name="localInitialization">Wenn das Element lokal und ohne Server hinzugefügt wird, dann soll true dafür gegeben werden.</param>
        /// <returns>Das zugehörige ViewModel des WebhookCommitReqIdentifiers Elements.</returns>
        public WebhookCommitReqIdentifiersModel CreateItemInWebhookCommitReqIdentifiers(bool localInitialization)
        {
            WebhookCommitReqIdentifiersModel newWebhookCommitReqIdentifiers;
            // True builds the child on the client and hands it this model's EntityId and this
            // model as parent through InitNew. False lets ViewModelService.InitViewModel create
            // and initialize it with this model as parent.
            if (localInitialization)
            {
                newWebhookCommitReqIdentifiers = new WebhookCommitReqIdentifiersModel();
                newWebhookCommitReqIdentifiers.InitNew(EntityId, this);
            }
            else
            {
                newWebhookCommitReqIdentifiers = ViewModelService.InitViewModel<WebhookCommitReqIdentifiersModel>(this);
            }
            // Unlike AddChild, this Add overload takes the parent, and no separate
            // SetParentViewModel call follows here.
            _webhookCommitReqIdentifiers.Add(this, newWebhookCommitReqIdentifiers);
            return newWebhookCommitReqIdentifiers;
        }

        /// <summary>
        /// Methode: Zum Vormerken des Löschen eines Elements.
        /// Nach dem letzten Speichervorgang wird das zugehörige Viewmodel durch den Server gelöscht und aus der Collection entfernt.
        /// </summary>
        /// <param name="item">Der Collection-Eintrag, der gelöscht werden soll.</param>
        public void RemoveItemFromWebhookCommitReqIdentifiers(WebhookCommitReqIdentifiersModel item)
        {
            // Delegates straight to the collection's Remove. No validation or change notification
            // is raised by this method.
            _webhookCommitReqIdentifiers.Remove(item);
        }
        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's children and appends every identifier child, so
            // anything walking the tree through GetChildren also reaches these items.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_webhookCommitReqIdentifiers.Cast<ViewModel>());
            return children;
        }

        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child to the matching collection by property name. Names this class does
            // not handle go to the base implementation.
            switch (propertyName)
            {
                case nameof(WebhookCommitReqIdentifiers): _webhookCommitReqIdentifiers.Add((WebhookCommitReqIdentifiersModel) childViewModel); break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after the switch in every case, so every added child, including ones handled by
            // the base class, gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc />
    protected override void Validate()
    {
        // Runs all sixteen property checks in sequence, whichever property changed. Each check
        // passes null to SetValidationError for its own property name.
        ValidateAuthor();
        ValidateCommitId();
        ValidateCommitTreeId();
        ValidateMessage();
        ValidateUrl();
        ValidateTimestamp();
        ValidateRepositoryName();
        ValidateRepositoryId();
        ValidateAdded();
        ValidateRemoved();
        ValidateModified();
        ValidateContext();
        ValidateWebhookCommitReqIdentifiers();
        ValidateVersionControlCommitKind();
        ValidateVersionControlCommitName();
        ValidateVersionControlCommitIdentifier();
    }

        /// <summary>
        /// Passes null as the validation error for Author. The remaining Validate methods below
        /// follow the same form for their own properties.
        /// </summary>
        private void ValidateAuthor()
        {
            string validationError = null;
            SetValidationError(nameof(Author), validationError);
        }

        private void ValidateCommitId()
        {
            string validationError = null;
            SetValidationError(nameof(CommitId), validationError);
        }

        private void ValidateCommitTreeId()
        {
            string validationError = null;
            SetValidationError(nameof(CommitTreeId), validationError);
        }

        private void ValidateMessage()
        {
            string validationError = null;
            SetValidationError(nameof(Message), validationError);
        }

        private void ValidateUrl()
        {
            string validationError = null;
            SetValidationError(nameof(Url), validationError);
        }

        private void ValidateTimestamp()
        {
            string validationError = null;
            SetValidationError(nameof(Timestamp), validationError);
        }

        private void ValidateRepositoryName()
        {
            string validationError = null;
            SetValidationError(nameof(RepositoryName), validationError);
        }

        private void ValidateRepositoryId()
        {
            string validationError = null;
            SetValidationError(nameof(RepositoryId), validationError);
        }

        private void ValidateAdded()
        {
            string validationError = null;
            SetValidationError(nameof(Added), validationError);
        }

        private void ValidateRemoved()
        {
            string validationError = null;
            SetValidationError(nameof(Removed), validationError);
        }

        private void ValidateModified()
        {
            string validationError = null;
            SetValidationError(nameof(Modified), validationError);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if viewData is not a WebhookCommitInfoData.
            // Each assignment below goes through a setter, so every changed value triggers its own
            // full Validate pass and notification, up to fifteen times per copy.
            WebhookCommitInfoData data = (WebhookCommitInfoData) viewData;
            Author = data.Author;
            CommitId = data.CommitId;
            CommitTreeId = data.CommitTreeId;
            Message = data.Message;
            Url = data.Url;
            Timestamp = data.Timestamp;
            RepositoryName = data.RepositoryName;
            RepositoryId = data.RepositoryId;
            // The lists are assigned by reference, so after the copy this model and the data
            // object share the same List<string> instances for Added, Removed and Modified.
            Added = data.Added;
            Removed = data.Removed;
            Modified = data.Modified;
            Context = data.Context;
            VersionControlCommitKind = data.VersionControlCommitKind;
            VersionControlCommitName = data.VersionControlCommitName;
            VersionControlCommitIdentifier = data.VersionControlCommitIdentifier;
    
            // The identifier children are synchronized last, through the collection with this
            // model passed as parent, after all scalar properties are set.
            _webhookCommitReqIdentifiers.CopyFromViewDataCollection(this, data.WebhookCommitReqIdentifiers);
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes values straight to the data object without validating. The three file lists
            // are again handed over as the same list instances, not copies.
            WebhookCommitInfoData data = (WebhookCommitInfoData) viewData;
            data.Author = Author;
            data.CommitId = CommitId;
            data.CommitTreeId = CommitTreeId;
            data.Message = Message;
            data.Url = Url;
            data.Timestamp = Timestamp;
            data.RepositoryName = RepositoryName;
            data.RepositoryId = RepositoryId;
            data.Added = Added;
            data.Removed = Removed;
            data.Modified = Modified;
            data.Context = Context;
            data.VersionControlCommitKind = VersionControlCommitKind;
            data.VersionControlCommitName = VersionControlCommitName;
            data.VersionControlCommitIdentifier = VersionControlCommitIdentifier;
    
            // Rebuilds the data object's child list from the current collection content as
            // WebhookCommitReqIdentifiersData items.
            data.WebhookCommitReqIdentifiers = _webhookCommitReqIdentifiers.GetViewDataCollection<WebhookCommitReqIdentifiersData>();
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only this model's own EntityId, and nothing while it is null. The identifier
            // children are not listed here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Property: Ein Optionaler String
        /// </summary>
        public string Context
        {
            get => _context;
            set
            {
                if (_context != value)
                {
                    _context = value;
                    Validate();
                    FirePropertyChanged(nameof(Context));
                }
            }
        }
        string _context;
        /// <summary>
        /// Passes null as the validation error for Context, like the other per-property checks.
        /// </summary>
        private void ValidateContext()
        {
            string validationError = null;
            SetValidationError(nameof(Context), validationError);
        }

        /// <summary>
        /// Checks the collection property as a whole, not the individual child items.
        /// </summary>
        private void ValidateWebhookCommitReqIdentifiers()
        {
            string validationError = null;
            SetValidationError(nameof(WebhookCommitReqIdentifiers), validationError);
        }

        /// <summary>
        /// Property: Commit Kind
        /// </summary>
        public VersionControlCommitKind VersionControlCommitKind
        {
            get => _versionControlCommitKind;
            set
            {
                // Enum values compare by their numeric value, so assigning the same kind again is
                // ignored.
                if (_versionControlCommitKind != value)
                {
                    _versionControlCommitKind = value;
                    Validate();
                    FirePropertyChanged(nameof(VersionControlCommitKind));
                }
            }
        }
        VersionControlCommitKind _versionControlCommitKind;
        
        /// <summary>
        /// Property: Commit Name
        /// </summary>
        public string VersionControlCommitName
        {
            get => _versionControlCommitName;
            set
            {
                if (_versionControlCommitName != value)
                {
                    _versionControlCommitName = value;
                    Validate();
                    FirePropertyChanged(nameof(VersionControlCommitName));
                }
            }
        }
        string _versionControlCommitName;
        
        /// <summary>
        /// Property: Commit Identifier
        /// </summary>
        public string VersionControlCommitIdentifier
        {
            get => _versionControlCommitIdentifier;
            set
            {
                if (_versionControlCommitIdentifier != value)
                {
                    _versionControlCommitIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(VersionControlCommitIdentifier));
                }
            }
        }
        string _versionControlCommitIdentifier;
        /// <summary>
        /// Together with the two methods below, these are the last three checks in the Validate
        /// sequence.
        /// </summary>
        private void ValidateVersionControlCommitKind()
        {
            string validationError = null;
            SetValidationError(nameof(VersionControlCommitKind), validationError);
        }

        private void ValidateVersionControlCommitName()
        {
            string validationError = null;
            SetValidationError(nameof(VersionControlCommitName), validationError);
        }

        private void ValidateVersionControlCommitIdentifier()
        {
            string validationError = null;
            SetValidationError(nameof(VersionControlCommitIdentifier), validationError);
        }
    }
}
