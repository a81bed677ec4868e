/*
 * Holds a composition link between two document templates, a parent and a child, and lets outside
 * code hook into its lifecycle through static delegate chains. The validation, save, delete and
 * update hooks are shared by every instance. They are registered through the Add and Remove
 * methods and run from the matching lifecycle overrides. Validate runs the base checks, then each
 * registered validator, and collects all their messages into one failure. Unless the entity is
 * deleted, it then rejects a composition whose child is the parent itself or one of the parent's
 * ancestors. The three template properties resolve NHibernate proxies to real DocumentTemplate
 * instances through the current session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName( @"DocumentTemplateComposition" )]
    public class DocumentTemplateComposition : IDependsRelationship
    {
        /// <summary>
        /// These fields are static, so a hook registered once applies to every
        /// DocumentTemplateComposition; each holds a multicast chain, or null when nothing is
        /// registered.
        /// </summary>
        private static Func<DocumentTemplateComposition, ISession, string> _validationMethod;
        private static Action<ISession, DocumentTemplateComposition> _deletedMethod;
        private static Action<ISession, DocumentTemplateComposition, string> _updatedMethod;
        private static Action<ISession, DocumentTemplateComposition> _savedMethod;

        public static Func<DocumentTemplateComposition, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps the reference atomically; the same pattern backs the
                // deleted, updated and saved chains.
                System.Threading.Interlocked.Exchange( ref _validationMethod, value );
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            base.OnSave();
            // Saved hooks run after the base save logic and receive the session this entity holds;
            // nothing runs while the chain is null.
            SavedMethod?.Invoke( _session, this );
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // Deleted hooks run before the base delete logic, so they see the entity as it was
            // before that step.
            DeletedMethod?.Invoke( _session, this );
            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();
            if ( ValidationMethod != null )
            {
                var message = string.Empty;

                // Each validator is called on its own because invoking the multicast delegate
                // directly would return only the last validator's string; this way every non-empty
                // message is kept.
                foreach ( var cur in ValidationMethod.GetInvocationList().Cast<Func<DocumentTemplateComposition, ISession, string>>() )
                {
                    var result = cur( this, _session );
                    if ( string.IsNullOrEmpty( result ) == false )
                    {
                        // Messages are joined with newlines, so results "A", null and "B" give
                        // "A", a newline, then "B", with no leading separator.
                        message += ( string.IsNullOrEmpty( message ) ? "" : Environment.NewLine ) + result;
                    }
                }

                if ( string.IsNullOrEmpty( message ) == false )
                {
                    // One failure carries all messages and is thrown before the recursion check,
                    // so that check runs only when every validator returned null or empty.
                    throw new NHibernate.Classic.ValidationFailure( message );
                }
            }

            // A deleted composition no longer links its templates, so the cycle check is skipped.
            if ( !IsEntityDeleted )
            {
                CheckContraints();
            }
        }

        private void CheckContraints()
        {
            CheckForRecursiveDocumentComposition();
        }

        private void CheckForRecursiveDocumentComposition()
        {
            // Asks whether the child is the parent or any of its ancestors; if so, this link would
            // make a template contain itself.
            if ( CheckForRecursiveDocument( ChildTemplate, ParentTemplate ) )
            {
                throw new NHibernate.Classic.ValidationFailure( "_MESSAGE_|Entity_DocumentTemplateComposition_Validation_RecursiveDocumentCompositionNotAllowed" );
            }
        }

        /// <summary>
        /// This is a depth-first search upward from sourceDocument. It follows the ParentTemplate
        /// of each entry in ParentTemplateCompositions and also sourceDocument.ParentTemplate,
        /// returning true as soon as any path reaches targetDocument. Example: with an existing
        /// composition of parent A and child B, a new one with parent B and child A calls (A, B);
        /// B's compositions lead to A, the call (A, A) returns true, and validation fails.
        /// </summary>
        private bool CheckForRecursiveDocument( DocumentTemplate targetDocument, DocumentTemplate sourceDocument )
        {
            // A null template ends that branch without a match, so an unset parent or child never
            // counts as recursive.
            if ( targetDocument == null || sourceDocument == null )
            {
                return false;
            }

            if ( targetDocument == sourceDocument )
            {
                return true;
            }

            if ( sourceDocument.ParentTemplateCompositions.Any( cur => CheckForRecursiveDocument( targetDocument, cur.ParentTemplate ) ) )
            {
                return true;
            }

            if ( CheckForRecursiveDocument( targetDocument, sourceDocument.ParentTemplate ) )
            {
                return true;
            }

            return false;
        }

        [Subsets( typeof( IDependsRelationship ), "ServerElement" )]
        public virtual DocumentTemplate ChildTemplate
        {
            get
            {
                // The stored element may be an NHibernate proxy; when a session is present it is
                // fetched by Id and unproxied, so callers get a real DocumentTemplate. Without a
                // session the stored value goes straight to the cast below.
                var e = InternalGetServerElement();
                if ( e is NHibernate.Proxy.INHibernateProxy && _session != null )
                {
                    e = _session.Get<DocumentTemplate>( e.Id );
                    if ( e != null )
                    {
                        e = ( DocumentTemplate )_session.GetSessionImplementation().PersistenceContext.Unproxy( e );
                    }
                }
                // The as cast yields null when the element is not a DocumentTemplate or when Get
                // found nothing.
                return e as DocumentTemplate;
            }
            set
            {
                // Assigns only when the value differs, so setting the same template again leaves
                // ServerElement untouched.
                if ( ServerElement == null || !ServerElement.Equals( value ) )
                {
                    ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Same proxy resolution and guarded assignment as ChildTemplate, applied to the client
        /// element.
        /// </summary>
        [Subsets( typeof( IDependsRelationship ), "ClientElement" )]
        public virtual DocumentTemplate ParentTemplate
        {
            get
            {
                var e = InternalGetClientElement();
                if ( e is NHibernate.Proxy.INHibernateProxy && _session != null )
                {
                    e = _session.Get<DocumentTemplate>( e.Id );
                    if ( e != null )
                    {
                        e = ( DocumentTemplate )_session.GetSessionImplementation().PersistenceContext.Unproxy( e );
                    }
                }
                return e as DocumentTemplate;
            }
            set
            {
                if ( ClientElement == null || !ClientElement.Equals( value ) )
                {
                    ClientElement = value;
                }
            }
        }

        /// <summary>
        /// Same pattern again, applied to the owner element.
        /// </summary>
        [Subsets( typeof( IElement ), "Owner" )]
        public virtual DocumentTemplate ParentAsDocumentTemplate
        {
            get
            {
                var e = InternalGetOwner();
                if ( e is NHibernate.Proxy.INHibernateProxy && _session != null )
                {
                    e = _session.Get<DocumentTemplate>( e.Id );
                    if ( e != null )
                    {
                        e = ( DocumentTemplate )_session.GetSessionImplementation().PersistenceContext.Unproxy( e );
                    }
                }
                return e as DocumentTemplate;
            }
            set
            {
                if ( Owner == null || !Owner.Equals( value ) )
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Ria Platform method to allow validation methods to be added to this
        /// generated entity class.
        /// </summary>
        /// <param name="validationMethod">A method to execute in the validation step. This method must have this object and current session as parameters and return a Nullable string.</param>
        public static void AddValidationMethod( Func<DocumentTemplateComposition, ISession, string> validationMethod )
        {
            // Delegate.Combine appends to the chain and treats a null chain as empty; adding the
            // same method twice makes it run twice.
            ValidationMethod = ( Func<DocumentTemplateComposition, ISession, string> )Delegate.Combine( ValidationMethod, validationMethod );
        }

        public static void RemoveValidationMethod( Func<DocumentTemplateComposition, ISession, string> validationMethod )
        {
            // Delegate.Remove drops the last matching entry; removing the only one leaves the
            // chain null, which the callers treat as having no hooks.
            ValidationMethod = ( Func<DocumentTemplateComposition, ISession, string> )Delegate.Remove( ValidationMethod, validationMethod );
        }

        public static Action<ISession, DocumentTemplateComposition> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _deletedMethod, value );
            }
        }

        public static void AddDeletedMethod( Action<ISession, DocumentTemplateComposition> deletedMethod )
        {
            DeletedMethod = ( Action<ISession, DocumentTemplateComposition> )Delegate.Combine( DeletedMethod, deletedMethod );
        }

        public static void RemoveDeletedMethod( Action<ISession, DocumentTemplateComposition> deletedMethod )
        {
            DeletedMethod = ( Action<ISession, DocumentTemplateComposition> )Delegate.Remove( DeletedMethod, deletedMethod );
        }

        public static Action<ISession, DocumentTemplateComposition, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _updatedMethod, value );
            }
        }

        public static void AddUpdatedMethod( Action<ISession, DocumentTemplateComposition, string> updatedMethod )
        {
            UpdatedMethod = ( Action<ISession, DocumentTemplateComposition, string> )Delegate.Combine( UpdatedMethod, updatedMethod );
        }

        public static void RemoveUpdatedMethod( Action<ISession, DocumentTemplateComposition, string> updatedMethod )
        {
            UpdatedMethod = ( Action<ISession, DocumentTemplateComposition, string> )Delegate.Remove( UpdatedMethod, updatedMethod );
        }

        public static Action<ISession, DocumentTemplateComposition> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _savedMethod, value );
            }
        }

        public static void AddSavedMethod( Action<ISession, DocumentTemplateComposition> savedMethod )
        {
            SavedMethod = ( Action<ISession, DocumentTemplateComposition> )Delegate.Combine( SavedMethod, savedMethod );
        }

        public static void RemoveSavedMethod( Action<ISession, DocumentTemplateComposition> savedMethod )
        {
            SavedMethod = ( Action<ISession, DocumentTemplateComposition> )Delegate.Remove( SavedMethod, savedMethod );
        }

        /// <summary>
        /// Updated hooks receive the changed property name and run before the base class's own
        /// updated handling.
        /// </summary>
        public override void InvokeUpdatedMethods( string propertyName )
        {
            UpdatedMethod?.Invoke( _session, this, propertyName );
            base.InvokeUpdatedMethods( propertyName );
        }
    }
}
