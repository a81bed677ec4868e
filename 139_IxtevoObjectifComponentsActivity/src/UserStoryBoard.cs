/*
 * Presents a generic domain element as a user story board, forwarding name, stereotype, properties
 * and referenced activity, and letting either a package or a pattern own it through the element's
 * single Parent slot. New boards are stamped with a subtype name equal to the class's full name,
 * which is also what the pattern extension filters on to find a pattern's boards. Validation and
 * the updated, saved, deleted and lifecycle notifications use static multicast delegates shared by
 * every UserStoryBoard wrapper, each invoked with the wrapper's session and the wrapper. The
 * extension builds a fresh wrapper for each matching element, so a wrapper carries no state beyond
 * its session and element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Wraps a domain element of type 'UserStoryBoard' (the live counterpart of
    /// UserStoryBoardRevision): a story board owned by a package or a pattern that shows the user
    /// stories of the activity it references.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    public class UserStoryBoard : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static: validators and handlers registered here cover all UserStoryBoard wrappers, and a
        /// null field means none are registered.
        /// </summary>
        private static Func<RiaSession, UserStoryBoard, string> _validationMethod;
        private static Action<RiaSession, UserStoryBoard, string> _updatedMethod;
        private static Action<RiaSession, UserStoryBoard> _savedMethod;
        private static Action<RiaSession, UserStoryBoard> _deletedMethod;
        private static Action<RiaSession, UserStoryBoard> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The constructor's session, passed on to every validator and handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The element every property reads and writes; the constructors are its only writers.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The state flags read Instance directly, whereas Id and Version check it for null.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            // Yields 0 when Instance is null; Version follows the same rule.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }

        /// <summary>
        /// Creates a board on a new element; a null session throws ArgumentNullException first.
        /// </summary>
        public UserStoryBoard(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IDomainElement();
            // The subtype name is what the package, pattern and activity lookups and
            // UserStoryBoardRevision match on.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard";
        }

        /// <summary>
        /// Used by GetPatternUserStoryBoards for each matching element; both arguments must be
        /// non-null, and the element kept is the one EntityService.UnproxyEntity returns.
        /// </summary>
        public UserStoryBoard(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Runs every registered validator in registration order; their messages are joined with a
        /// line break between them. With none registered the result is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Iterates the invocation list because invoking the multicast Func directly would
                // yield only the final validator's message.
                foreach (Func<RiaSession, UserStoryBoard, string> validationMethod in ValidationMethod.GetInvocationList())
                    errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                return errors;
            }
            return string.Empty;
        }

        public static Func<RiaSession, UserStoryBoard, string> ValidationMethod
        {
            get { return _validationMethod; }
            // One atomic exchange replaces the delegate; because the setter is private, the
            // delegate changes only through Add and Remove.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, UserStoryBoard, string> validationMethod)
        {
            // Appends in registration order; registering the same delegate twice runs it twice,
            // and null is ignored.
            ValidationMethod = (Func<RiaSession, UserStoryBoard, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, UserStoryBoard, string> validationMethod)
        {
            // Removes the last matching registration; an unregistered delegate leaves the list
            // unchanged, and removing the only one leaves null.
            ValidationMethod = (Func<RiaSession, UserStoryBoard, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public override void EntityUpdated(string propertyName)
        {
            // Handlers run in order with the property name; an exception from one propagates and
            // skips the rest.
            if (UpdatedMethod != null)
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Invokes the same handlers as EntityUpdated, with the same arguments.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, UserStoryBoard, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, UserStoryBoard, string> updatedMethod)
        {
            // Follows the same combine rules as AddValidationMethod.
            UpdatedMethod = (Action<RiaSession, UserStoryBoard, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, UserStoryBoard, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UserStoryBoard, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            // Saved, deleted and lifecycle handlers take only the session and the wrapper.
            if (SavedMethod != null)
                SavedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, UserStoryBoard> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, UserStoryBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, UserStoryBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, UserStoryBoard> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, UserStoryBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, UserStoryBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, UserStoryBoard> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserStoryBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserStoryBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserStoryBoard>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            // Name, StereoType and AllProperties forward to Instance without a null check.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        [SubsetsAttribute(typeof(IElement), "ReferencedElement")]
        public virtual Activity Activity
        {
            get
            {
                // Without an element, the getter yields null and the setter does nothing.
                if (this.Instance == null)
                    return null;
                return this.Instance.GetReferencedElementAs<Activity>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Null clears the reference directly, with no comparison.
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // Writes only when nothing is referenced or the new activity is not Equal to the
                // current one, so setting the same activity again changes nothing.
                if (this.Instance.ReferencedElement == null || this.Instance.ReferencedElement.Equals(value) == false)
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Reads the Parent as IPackage; ParentAsPattern reads the same Parent as Pattern.
                return this.Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Clears Parent whatever its kind, so setting Package to null also detaches a
                    // pattern owner.
                    this.Instance.Parent = null;
                    return;
                }
                // Package and ParentAsPattern share Parent, so assigning one replaces an owner set
                // through the other; an Equal owner is not reassigned.
                if (this.Instance.Parent == null || this.Instance.Parent.Equals(value) == false)
                {
                    this.Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// A second view of the same Owner slot, typed as Pattern, for boards that belong to a
        /// pattern.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                if (this.Instance == null)
                    return null;
                return this.Instance.GetParentAs<Pattern>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // As with Package, null here removes any owner, including a package.
                    this.Instance.Parent = null;
                    return;
                }
                // Assigning a pattern replaces a package owner, and assigning the same pattern
                // again is skipped.
                if (this.Instance.Parent == null || this.Instance.Parent.Equals(value) == false)
                {
                    this.Instance.Parent = value;
                }
            }
        }
    }

    /// <summary>
    /// EntityWrapper extension methods for the pattern that owns user story boards.
    /// </summary>
    [EntityWrapperExtension(typeof(Pattern))]
    public static class ActivityEntityWrappersPatternExt
    {
        /// <summary>
        /// The user story boards the pattern owns, in a new list on each call; empty when none.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(UserStoryBoard))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<UserStoryBoard> GetPatternUserStoryBoards(this Pattern pattern, RiaSession session)
        {
            // A new list is built on each call, so callers may change it without touching the
            // pattern.
            IList<UserStoryBoard> wrapperInstances = new List<UserStoryBoard>();
            // Matches on typeof(UserStoryBoard).FullName, which equals the subtype string the
            // first constructor writes; if the class is renamed or moved, the two must still agree
            // or stored boards stop being found. The pattern must be non-null.
            foreach (IDomainElement wrapperInstance in pattern.DomainElements.Where(p => p.SubtypeName == typeof(UserStoryBoard).FullName))
            {
                // Wraps each match in the order of pattern.DomainElements; a null session throws
                // here only when at least one board matches, and with no match the list comes back
                // empty.
                wrapperInstances.Add(new UserStoryBoard(session, wrapperInstance));
            }
            return wrapperInstances;
        }
    }
}
