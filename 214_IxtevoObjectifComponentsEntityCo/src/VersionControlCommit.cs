using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>
/// Commit record linked one-to-one with a RevisionPoint. Identity, versioning and hook rules are
/// the same as for NewsfeedEntry: Version 0 means transient, positive means persistent, negative
/// means deleted.
/// </summary>
[SemanticEntityName("VersionControlCommit")]
public class VersionControlCommit : ILifecycle, IValidatable
{
    /// <summary>
    /// Hibernate / NHibernate hook, used as primary key.
    /// </summary>
    private Int64 _id;

    /// <summary>
    /// Hibernate / NHibernate hook, used for optimistic locking.
    /// </summary>
    private Int64 _version;

    /// <summary>
    /// Hibernate / NHibernate hook, used for optimistic locking.
    /// </summary>
    private Int32 _semanticVersion;

    private String _commitId;

    private String _commitTreeId;

    private String _commitMessage;

    private System.DateTime _commitTimeStamp;

    private String _author;

    private String _commitUrl;

    private String _repositoryId;

    private String _repositoryName;

    private String _addedFiles;

    private String _modifiedFiles;

    private String _removedFiles;

    private RevisionPoint _revisionPoint;

    /// <summary>
    /// Instance variable which holds a reference to the instance of the ISession associated with this entity instance
    /// </summary>
    protected ISession _session;
    
    /// <summary>
    /// These static hooks apply process-wide to every VersionControlCommit and are swapped
    /// atomically as whole delegates.
    /// </summary>
    private static Func<VersionControlCommit, ISession, String> _validationMethod;
    
    private static Action<ISession, VersionControlCommit> _deletedMethod;
    
    private static Action<ISession, VersionControlCommit> _savedMethod;
    
    private static Action<ISession, VersionControlCommit, String> _updatedMethod;
    

    /// <summary>
    /// Default constructor.
    /// </summary>
    public VersionControlCommit()
    {
    }

    
    /// <summary>
    /// Property used as primary key. Do not modify.
    /// </summary>
    public virtual Int64 Id
    {
        get
        {
            return this._id;
        }
    }

    
    /// <summary>
    /// Hibernate / NHibernate property used for optimistic locking. Do not modify.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public virtual Int64 Version
    {
        get
        {
            return this._version;
        }
    }

    /// <summary>
    /// Property used to establish if a write operation was made to this entity.
    /// </summary>
    public virtual void Touch()
    {
        this._semanticVersion++;
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    protected internal virtual int SemanticVersion
    {
        get
        {
            return this._semanticVersion;
        }
    }


    
    /// <summary>
    

    /// Gets or sets the CommitId 
    /// </summary>
    public virtual String CommitId
    {
        get
        {
            return this._commitId;
        }
        set
        {
            // The updated hooks fire on every assignment, including no-op ones, and get a null
            // session until the commit is loaded or saved.
            this._commitId = value;
            this.InvokeUpdatedMethods("CommitId");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the CommitTreeId 
    /// </summary>
    public virtual String CommitTreeId
    {
        get
        {
            return this._commitTreeId;
        }
        set
        {
            this._commitTreeId = value;
            this.InvokeUpdatedMethods("CommitTreeId");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the CommitMessage 
    /// </summary>
    public virtual String CommitMessage
    {
        get
        {
            return this._commitMessage;
        }
        set
        {
            this._commitMessage = value;
            this.InvokeUpdatedMethods("CommitMessage");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the CommitTimeStamp 
    /// </summary>
    public virtual System.DateTime CommitTimeStamp
    {
        get
        {
            return this._commitTimeStamp;
        }
        set
        {
            this._commitTimeStamp = value;
            this.InvokeUpdatedMethods("CommitTimeStamp");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the Author 
    /// </summary>
    public virtual String Author
    {
        get
        {
            return this._author;
        }
        set
        {
            this._author = value;
            this.InvokeUpdatedMethods("Author");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the CommitUrl 
    /// </summary>
    public virtual String CommitUrl
    {
        get
        {
            return this._commitUrl;
        }
        set
        {
            this._commitUrl = value;
            this.InvokeUpdatedMethods("CommitUrl");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the RepositoryId 
    /// </summary>
    public virtual String RepositoryId
    {
        get
        {
            return this._repositoryId;
        }
        set
        {
            this._repositoryId = value;
            this.InvokeUpdatedMethods("RepositoryId");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the RepositoryName 
    /// </summary>
    public virtual String RepositoryName
    {
        get
        {
            return this._repositoryName;
        }
        set
        {
            this._repositoryName = value;
            this.InvokeUpdatedMethods("RepositoryName");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the AddedFiles 
    /// </summary>
    public virtual String AddedFiles
    {
        get
        {
            return this._addedFiles;
        }
        set
        {
            this._addedFiles = value;
            this.InvokeUpdatedMethods("AddedFiles");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the ModifiedFiles 
    /// </summary>
    public virtual String ModifiedFiles
    {
        get
        {
            return this._modifiedFiles;
        }
        set
        {
            this._modifiedFiles = value;
            this.InvokeUpdatedMethods("ModifiedFiles");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the RemovedFiles 
    /// </summary>
    public virtual String RemovedFiles
    {
        get
        {
            return this._removedFiles;
        }
        set
        {
            this._removedFiles = value;
            this.InvokeUpdatedMethods("RemovedFiles");
        }
    }
    
    
    /// <summary>
    

    /// Gets or sets the RevisionPoint 
    /// </summary>
    public virtual RevisionPoint RevisionPoint
    {
        get
        {
            // Unwrap a lazy proxy into the real RevisionPoint. This needs an open session when the
            // proxy is still uninitialized.
            if (_revisionPoint is NHibernate.Proxy.INHibernateProxy)
            {
                var ___nHibernateInitializer = ((NHibernate.Proxy.INHibernateProxy)_revisionPoint).HibernateLazyInitializer;

                if (___nHibernateInitializer.IsUninitialized)
                {
                    ___nHibernateInitializer.Initialize();
                }

                return (RevisionPoint)(___nHibernateInitializer.GetImplementation());
            }
            return this._revisionPoint;
        }
        set
        {
            // Once deleted (Version below 0) the link is frozen, so delete-time clearing cannot be
            // undone through the public setter.
            if (this.IsEntityDeleted)
            {
                return;
            }

            if (this._revisionPoint != value)
            {
                if (this._revisionPoint != null)
                {
                // Unlink the old revision point first, so it does not keep pointing at this commit
                // once the new one is set.
                this._revisionPoint.SetVersionControlCommit(null);
                }

                this._revisionPoint = value;

                if (value != null)
                {
                // The other side is updated through its internal setter, keeping the one-to-one
                // link in sync without recursing back into this public setter.
                value.SetVersionControlCommit(this);
                }
            }
        }
    }
    

    /// <summary>
    /// Override of <see cref="object.Equals(object)"/>.
    /// </summary>
    public override bool Equals(object obj)
    {
        var item = obj as VersionControlCommit;
        // Casting to object avoids the overloaded == operator, which would call back into Equals.
        if ((object)item == null)
        {
            return false;
        }
        // Unsaved commits all have Id 0, so reference identity is used instead to tell them apart.
        if (this.IsEntityTransient && item.IsEntityTransient)
        {
            return ReferenceEquals(this, item);
        }
        return this.Id.Equals(item.Id);
    }

    /// <summary>
    /// Override of <see cref="object.op_Equality(object)"/>.
    /// </summary>
    public static bool operator== (VersionControlCommit item1, VersionControlCommit item2)
    {
        if ((object)item1 != null)
        {
            return item1.Equals(item2);
        }
        return (object)item2 == null;
    }

    /// <summary>
    /// Override of <see cref="object.op_Inequality(object)"/>.
    /// </summary>
    public static bool operator!= (VersionControlCommit item1, VersionControlCommit item2)
    {
        return !(item1 == item2);
    }

    /// <summary>
    /// Override of <see cref="object.GetHashCode()"/>.
    /// </summary>
    public override int GetHashCode()
    {
        // The hash comes only from Id, so it shifts when a transient commit is saved. Avoid
        // keeping unsaved commits in hashed collections across a save.
        return (typeof(VersionControlCommit).FullName + "|" + this.Id.ToString()).GetHashCode();
    }
    

    /// <summary>
    /// Property which indicates whether the entity is transient.
    /// </summary>
    public virtual bool IsEntityTransient 
    { 
        get {
            return this.Version == 0;
        }
    }

    /// <summary>
    /// Property which indicates whether the entity is persistent.
    /// </summary>
    public virtual bool IsEntityPersistent 
    { 
        get {
            return this.Version > 0;
        }
    }

    /// <summary>
    /// Property which indicates whether the entity is deleted.
    /// </summary>
    public virtual bool IsEntityDeleted 
    { 
        get {
            return this.Version < 0;
        }
    }

    void ILifecycle.OnLoad(ISession s, object id)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnSave();
        return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        this.OnUpdate();
        return LifecycleVeto.NoVeto;
    }
    
    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
        if (!ReferenceEquals(this._session, s))
        {
            this._session = s;
        }
        // Version is marked negative first, so the RevisionPoint setter and the delete hooks see
        // this commit as deleted.
        var previousVersion = this._version;
        this._version = -1L;
        try
        {
            this.OnDelete();
        }
        catch
        {
            this._version = previousVersion;
            throw;
        }
        return LifecycleVeto.NoVeto;
    }


    public static Func<VersionControlCommit, ISession, String> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when validating an instance of the specified entity type.
    /// </summary>
    /// <param name="validationMethod">The method to add.</param>
    public static void AddValidationMethod(Func<VersionControlCommit, ISession, string> validationMethod)
    {
        // Duplicate registrations run once per registration; Remove drops only the most recent
        // one.
        ValidationMethod = (Func<VersionControlCommit, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when validating an instance of the specified entity type.
    /// </summary>
    /// <param name="validationMethod">The method to remove.</param>
    public static void RemoveValidationMethod(Func<VersionControlCommit, ISession, string> validationMethod)
    {
        ValidationMethod = (Func<VersionControlCommit, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    
    public static Action<ISession, VersionControlCommit> DeletedMethod
    {
        get
        {
            return _deletedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when deleting an instance of the specified entity type.
    /// </summary>
    /// <param name="deletedMethod">The method to add.</param>
    public static void AddDeletedMethod(Action<ISession, VersionControlCommit> deletedMethod)
    {
        DeletedMethod = (Action<ISession, VersionControlCommit>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when deleting an instance of the specified entity type.
    /// </summary>
    /// <param name="deletedMethod">The method to remove.</param>
    public static void RemoveDeletedMethod(Action<ISession, VersionControlCommit> deletedMethod)
    {
        DeletedMethod = (Action<ISession, VersionControlCommit>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    public static Action<ISession, VersionControlCommit> SavedMethod
    {
        get
        {
            return _savedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when saving an instance of the specified entity type.
    /// </summary>
    /// <param name="savedMethod">The method to add.</param>
    public static void AddSavedMethod(Action<ISession, VersionControlCommit> savedMethod)
    {
        SavedMethod = (Action<ISession, VersionControlCommit>)Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when saving an instance of the specified entity type.
    /// </summary>
    /// <param name="savedMethod">The method to remove.</param>
    public static void RemoveSavedMethod(Action<ISession, VersionControlCommit> savedMethod)
    {
        SavedMethod = (Action<ISession, VersionControlCommit>)Delegate.Remove(SavedMethod, savedMethod);
    }
    
    public static Action<ISession, VersionControlCommit, String> UpdatedMethod
    {
        get
        {
            return _updatedMethod;
        }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    /// <summary>
    /// Adds a method to be invoked when updating an instance of the specified entity type.
    /// </summary>
    /// <param name="updatedMethod">The method to add.</param>
    public static void AddUpdatedMethod(Action<ISession, VersionControlCommit, String> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, VersionControlCommit, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Removes a method to be invoked when updating an instance of the specified entity type.
    /// </summary>
    /// <param name="updatedMethod">The method to remove.</param>
    public static void RemoveUpdatedMethod(Action<ISession, VersionControlCommit, String> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, VersionControlCommit, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Method to invoke <see cref="UpdatedMethod"/> methods.
    /// </summary>
    /// <param name="propertyName">The name of the updated  property.</param>
    public virtual void InvokeUpdatedMethods(String propertyName)
    {
        UpdatedMethod?.Invoke(_session, this, propertyName);
    }

    void IValidatable.Validate()
    {
        this.Validate();
    }

    /// <summary>
    /// Virtual method called when an instance of this entity is loaded.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Virtual method called when an instance of this entity is saved.
    /// </summary>
    protected virtual void OnSave()
    {
        // Unlike NewsfeedEntry, no identifiers are generated at save time; only the hooks run.
        if (SavedMethod != null)
        {
            SavedMethod(_session, this);
        }
    }
    
    /// <summary>
    /// Virtual method called when an instance of this entity is updated.
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    
    /// <summary>
    /// Virtual method called when an instance of this entity is deleted.
    /// </summary>
    protected virtual void OnDelete()
    {
        // A failing validator throws ValidationFailure and aborts the delete before the hooks run
        // or the link is cleared.
        this.Validate();
        if (DeletedMethod != null)
        {
            DeletedMethod(_session, this);
        }
        // The back-reference is cleared only on a revision point that is still alive. One that is
        // already being deleted is left as it is.
        if (this._revisionPoint != null && !(this._revisionPoint.IsEntityDeleted))
        {
            this._revisionPoint.SetVersionControlCommit(null);
        }

        // The field is cleared directly because the public setter ignores changes once Version is
        // negative.
        this._revisionPoint = null;
    }

    /// <summary>
    /// Used by NHibernate to validate the entity before an Update/Save.
    /// </summary>
    /// <exception cref="ValidationFailure">
    /// One or more constraints belonging to this entity were violated.
    /// </exception>
    public virtual void Validate()
    {
        if (ValidationMethod != null)
        {
            var result = string.Empty;
            foreach (var current in ValidationMethod.GetInvocationList().Cast<Func<VersionControlCommit, ISession, string>>())
            {
                // The messages are joined with a line break between them.
                result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + current(this, this._session);
            }
            if(!string.IsNullOrEmpty(result))
            {
                throw new ValidationFailure(result);
            }
        }
    }
    
    /// <summary>
    /// Virtual method to remove this instance from the database.
    /// </summary>
    /// <exception cref="NHibernate.HibernateException">
    /// On error while removing this instance from the database using the current session.
    /// </exception>
    public virtual void Remove()
    {
        // Only persistent commits are deleted; transient or already-deleted ones are skipped
        // silently.
        if (this.IsEntityPersistent)
        {
            if (this._session == null)
            {
                throw new Exception("_session is null.");
            }
            else
            {
                // Call Delete() on the currently associated session.
                this._session.Delete(this);
            }
        }
    }
  
  
    /// <summary>
    /// Sets the  RevisionPoint without triggering a database update.
    /// </summary>
    protected internal virtual void SetRevisionPoint(RevisionPoint item)
    {
        // Check if we need to clear the current reference.
        if (item == null)
        {
            // Clearing touches only this side. Any back-reference is left to the caller, which is
            // usually the RevisionPoint itself.
            this._revisionPoint = null;
            return;
        }

        if (item != this._revisionPoint)
        {
            var oldItem = this._revisionPoint;
            this._revisionPoint = item;
            // The old point is unlinked only when it still points at this commit, so a point
            // already moved to another commit is not disturbed. The Equals call also stops mutual
            // calls between the two internal setters from looping forever.
            if (oldItem != null && !oldItem.IsEntityDeleted && this.Equals(oldItem.VersionControlCommit))
            {
                oldItem.SetVersionControlCommit(null);
            }
        }
    }

    private String _versionControlCommitIdentifier;

    /// <summary>
    /// Signature-scoped like the Guid identifiers of NewsfeedEntry, but unlike them it fires the
    /// updated hooks on every assignment.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual String VersionControlCommitIdentifier
    {
        get
        {
            return this._versionControlCommitIdentifier;
        }
        set
        {
            this._versionControlCommitIdentifier = value;
            this.InvokeUpdatedMethods("VersionControlCommitIdentifier");
        }
    }

    private String _versionControlCommitName;

    public virtual String VersionControlCommitName
    {
        get
        {
            return this._versionControlCommitName;
        }
        set
        {
            this._versionControlCommitName = value;
            this.InvokeUpdatedMethods("VersionControlCommitName");
        }
    }

    private VersionControlCommitKind _versionControlCommitKind;

    public virtual VersionControlCommitKind VersionControlCommitKind
    {
        get
        {
            return this._versionControlCommitKind;
        }
        set
        {
            this._versionControlCommitKind = value;
            this.InvokeUpdatedMethods("VersionControlCommitKind");
        }
    }
}


}
