namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Linq;

    /// <summary>
    /// Nests a child document under a parent document. Validation rejects any composition that
    /// would make a document its own ancestor.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"DocumentComposition")]
    public class DocumentComposition : Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship
    {
        /// <summary>
        /// These static callbacks belong to this class only and are called in addition to those of
        /// the base class.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string> _validationMethod;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> _deletedMethod;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string> _updatedMethod;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> _savedMethod;
        
        /// <summary>
        ///     Gets or sets the validation method.
        /// </summary>
                /// <value>
                ///     The validation method.
                /// </value>
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        /// <summary>
        ///     Called when this instance is loaded.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        
        /// <summary>
        ///     Called before save.
        /// </summary>
        protected override void OnSave()
        {
            // The base save logic runs before this class's save callbacks.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }
        
        /// <summary>
        ///     Called before updating.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        
        /// <summary>
        ///     Called before deleting.
        /// </summary>
        protected override void OnDelete()
        {
            // This class's delete callbacks run before the base delete handling, while the base
            // state is still unchanged.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }
            base.OnDelete();
        }
        
        /// <summary>
        ///     Validates this instance. This will call validation code for direct properties. Other validations may include recursive validation of sub objects, and
        ///     collections.
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first. If it throws, neither this class's validators nor the
            // cycle check run.
            base.Validate();
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                foreach (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string> curValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string>>())
                {
                    errors += curValidationMethod(this, this._session) + ((string.IsNullOrEmpty(errors)) ? "" : Environment.NewLine);
                }
                if (!string.IsNullOrEmpty(errors))
                {
                	throw new NHibernate.Classic.ValidationFailure(errors);
                }
            }
            // Once a deleted instance has negative Version, the cycle check is skipped, so
            // deleting a composition cannot fail on nesting rules.
            if (!IsEntityDeleted)
            {
                CheckContraints();
            }
        }
        
        private void CheckContraints ()
        {
            CheckForRecursiveDocumentComposition();
        }
        
        private void CheckForRecursiveDocumentComposition ()
        {
            // The check succeeds when the child equals the parent or any of the parent's
            // ancestors. Example: if B is already under A, a composition with parent B and child A
            // walks up from B, reaches A and is rejected.
            if (CheckForRecursiveDocument(this.ChildDocument, this.ParentDocument))
            {
                throw new NHibernate.Classic.ValidationFailure("_MESSAGE_|Entity_DocumentComposition_Validation_RecursiveDocumentCompositionNotAllowed");
            }
        }
        
        private bool CheckForRecursiveDocument (Ixtevo.Objectif.Components.EntityComponent.Entities.Document targetDocument, Ixtevo.Objectif.Components.EntityComponent.Entities.Document sourceDocument)
        {
            // An unset side cannot form a cycle, so a composition with a missing parent or child
            // passes this check.
            if (object.ReferenceEquals(targetDocument, null) || object.ReferenceEquals(sourceDocument, null))
            {
                return false;
            }
            if (object.ReferenceEquals(targetDocument, sourceDocument))
            {
                return true;
            }
            // Ancestors are followed through both links: the parent compositions of a document and
            // its direct ParentDocument. The whole chain is checked, not only the direct parent.
            if (sourceDocument.ParentDocumentCompositions.Any(cur => CheckForRecursiveDocument(targetDocument, cur.ParentDocument)))
            {
                return true;
            }
            if (CheckForRecursiveDocument(targetDocument, sourceDocument.ParentDocument))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        ///     Gets or sets the child.
        /// </summary>
        /// <value>
        ///     The <see cref="Document">Document</see>.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), @"ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Document ChildDocument
        {
            get
            {
                // The child is stored as the base server element. A proxy is reloaded from the
                // session and unproxied, so the cast to Document acts on the real instance.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element = InternalGetServerElement();
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<Document>(element.Id);
                    if (element != null)
                    {
	                    // Unproxy returns the loaded implementation, not the proxy wrapper
	                    // returned by Get.
	                    element = (Document)this._session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.Document;
            }
            set
            {
                // The base element is assigned only when it actually changes, so setting the same
                // document again does nothing.
                if (this.ServerElement == null || !this.ServerElement.Equals(value))
                {
                    this.ServerElement = value;
                }
            }
        }
        
        /// <summary>
        ///     Gets or sets the parent.
        /// </summary>
        /// <value>
        ///     The <see cref="Document">Document</see>.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), @"ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Document ParentDocument
        {
            get
            {
                // The parent is stored as the base client element and is resolved the same way as
                // the child.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element = InternalGetClientElement();
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<Document>(element.Id);
                    if (element != null)
                    {
	                    element = (Document)this._session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.Document;
            }
            set
            {
                if (this.ClientElement == null || !this.ClientElement.Equals(value))
                {
                    this.ClientElement = value;
                }
            }
        }
        
        /// <summary>
        ///     Gets or sets the parent as document.
        /// </summary>
        /// <value>
        ///     The <see cref="Document">Document</see>.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Document ParentAsDocument
        {
            get
            {
                // The owning document is stored as the base owner and is resolved the same way as
                // the child and parent.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element = InternalGetOwner();
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<Document>(element.Id);
                    if (element != null)
                    {
	                    element = (Document)this._session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.Document;
            }
            set
            {
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        
        /// <summary>
        ///     Adds a Validation method delegate.
        /// </summary>
        /// <param name="validationMethod">
        ///     The validation method to add;
        /// </param>
        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod,validationMethod);
        }
        
        /// <summary>
        ///     Removes the given Validation method delegate.
        /// </summary>
        /// <param name="validationMethod">
        ///     The validation method to remove.
        /// </param>
        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod,validationMethod);
        }
        
        /// <summary>
        ///     Called when [deleted].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [deleted]' delegate.
        /// </summary>
        /// <param name="deletedMethod">
        ///     Called when [deleted] delegate to add.
        /// </param>
        public static void AddDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition>)Delegate.Combine(DeletedMethod,deletedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [deleted]' delegate.
        /// </summary>
        /// <param name="deletedMethod">
        ///     Called when [deleted] delegate to remove.
        /// </param>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition>)Delegate.Remove(DeletedMethod,deletedMethod);
        }
        
        /// <summary>
        ///     Called when [updated].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [updated]' delegate.
        /// </summary>
        /// <param name="updatedMethod">
        ///     Called when [updated] delegate to add.
        /// </param>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string>)Delegate.Combine(UpdatedMethod,updatedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [updated]' delegate.
        /// </summary>
        /// <param name="updatedMethod">
        ///     Called when [updated] delegate to remove.
        /// </param>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition, string>)Delegate.Remove(UpdatedMethod,updatedMethod);
        }
        
        /// <summary>
        ///     Called when [saved].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [saved]' delegate.
        /// </summary>
        /// <param name="savedMethod">
        ///     Called when [saved] delegate to add.
        /// </param>
        public static void AddSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition>)Delegate.Combine(SavedMethod,savedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [saved]' delegate.
        /// </summary>
        /// <param name="savedMethod">
        ///     Called when [saved] delegate to remove.
        /// </param>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition>)Delegate.Remove(SavedMethod,savedMethod);
        }
        
        /// <summary>
        ///     Call the Updated Delegates for this class. (Use session provided by the class - in case it has changed)
        /// </summary>
        /// <param name="propertyName">
        ///     Updated property name.
        /// </param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This class's update callbacks run before the base class ones, and all of them get
            // the session held by the instance.
            UpdatedMethod?.Invoke(this._session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
