/*
 * Models a partition that can nest inside another partition or belong directly to a model
 * activity, and exposes typed read-only views over its inherited OwnedElements and Clients
 * collections. ParentPartition and ModelActivity both read and write the single inherited Owner
 * reference, so assigning either one overwrites the owner the other reports. Setting Note stores
 * the RTF text and refreshes NoteAsPlainText in the same step. Static delegate chains, shared by
 * every partition, let outside code hook validation, save, delete and property-update events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Diagnostics;

using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("ModelActivityPartition")]
	public class ModelActivityPartition : AbstractModelActivityGroup
	{
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();
			// Saved handlers run after the base save logic; with none registered the call is
			// skipped.
			if (SavedMethod != null) SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted handlers run before the base delete logic; nothing is unlinked here first.
			if (DeletedMethod != null) DeletedMethod(_session, this);
			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string errorResult = String.Empty;
				// All validators run before anything is thrown; messages are joined with new
				// lines, and a non-empty result raises one ValidationFailure.
				foreach (Func<ModelActivityPartition, ISession, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<ModelActivityPartition, ISession, string>>())
				{
					// Validate returns an error message if the validationDelegate returns anything
					errorResult += (string.IsNullOrEmpty(errorResult) ? "" : Environment.NewLine) + validationDelegate(this, _session);
				}
				if (!string.IsNullOrEmpty(errorResult))
				{
					throw new ValidationFailure(errorResult);
				}
			}
		}
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityPartition> ChildPartitions
		{
			get
			{
				// A fresh list is built on every read, so the returned collection is a snapshot:
				// later changes to OwnedElements do not show up in it, and it cannot be used to
				// add children. A null OwnedElements yields an empty collection rather than null.
				IList<ModelActivityPartition> res = new List<ModelActivityPartition>();
				if (this.OwnedElements != null)
				{
					foreach (var e in this.OwnedElements)
					{
						ModelActivityPartition t;
						// Owned elements of other types are skipped; partitions are kept in the
						// order OwnedElements enumerates them.
						if (null != (t = e as ModelActivityPartition)) res.Add(t);
					}
				}
				return new ReadOnlyCollection<ModelActivityPartition>(res);
			}
		}




		/// <summary>
		/// Validator chain shared by all partitions; AddValidationMethod and RemoveValidationMethod
		/// change it.
		/// </summary>
		public static Func<ModelActivityPartition, ISession, string> ValidationMethod { get; private set; }

        [Subsets(typeof(IElement), "Owner")]
        public virtual ModelActivityPartition ParentPartition
        {
            get
            {
                // The owner may be an uninitialized proxy; when a session is attached, it is
                // reloaded by id and unproxied so the type test below sees the concrete class.
                // Without a session the proxy itself is tested.
                IElement o = InternalGetOwner();
                if (o is INHibernateProxy && _session != null)
                {
                    o = _session.Get<ModelActivityPartition>(o.Id);
                    if (o != null)
                        o = (ModelActivityPartition)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
                }
                // Returns null when there is no owner or the owner is not a partition, for example
                // when this partition belongs directly to a model activity.
                return o as ModelActivityPartition;
            }
            // Clearing reaches other owner types too: with a model activity as Owner, assigning
            // null here passes the check and sets Owner to null, which removes the activity as
            // well.
            set
            {
                // check whether object is already set. If so, dont propagate the set
                if (Owner == null || !Owner.Equals(value))
                    Owner = value;
            }
        }

        private bool _isDimension;
        public virtual bool IsDimension { get { return _isDimension; } set { _isDimension = value; } }

        private bool _isExternal;
        public virtual bool IsExternal { get { return _isExternal; } set { _isExternal = value; } }

        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<ModelActivityPartitionElement> PartitionElement
        {
            get
            {
                // Filters the inherited Clients collection down to partition-element links and
                // builds a new snapshot list on each read; a null Clients collection gives an
                // empty result.
                IList<ModelActivityPartitionElement> res = new List<ModelActivityPartitionElement>();
                if (this.Clients != null)
                {
                    foreach (var e in this.Clients)
                    {
                        ModelActivityPartitionElement t;
                        if (null != (t = e as ModelActivityPartitionElement)) res.Add(t);
                    }
                }
                return new ReadOnlyCollection<ModelActivityPartitionElement>(res);
            }
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual ModelActivity ModelActivity
        {
            get
            {
                // Same lookup as ParentPartition, typed for ModelActivity: a proxied owner is
                // reloaded by id when a session is attached, and the result is null unless the
                // owner is a ModelActivity.
                IElement o = InternalGetOwner();
                if (o is INHibernateProxy && _session != null)
                {
                    o = _session.Get<ModelActivity>(o.Id);
                    if (o != null)
                        o = (ModelActivity)_session.GetSessionImplementation().PersistenceContext.Unproxy(o);
                }
                return o as ModelActivity;
            }
            // Shares Owner with ParentPartition, so assigning a model activity here replaces any
            // parent partition.
            set
            {
                // check whether object is already set. If so, dont propagate the set
                if (Owner == null || !Owner.Equals(value))
                    Owner = value;
            }
        }



        /// <summary>
        /// Add here your validation code.
        /// </summary>
        /// <param name="validationMethod">Should have this signature:
        ///      string myEntity_Validation(ModelActivityPartition entity, ISession session)
        ///
        /// Return a string error description or String.Empty.
        /// </param>
        public static void AddValidationMethod(Func<ModelActivityPartition, ISession, string> validationMethod)
        {
            // Combine with a null chain starts a new chain; registering the same delegate twice
            // makes it run twice.
            ValidationMethod = (Func<ModelActivityPartition, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove here your validation code.
        /// </summary>
        /// <param name="validationMethod">The validation function to remove. Must be the same instance as it was created and added.</param>
        public static void RemoveValidationMethod(Func<ModelActivityPartition, ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration; removing an unregistered
            // delegate leaves the chain unchanged, and removing the only one sets ValidationMethod
            // to null.
            ValidationMethod = (Func<ModelActivityPartition, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            [DebuggerStepThrough]
            get
            {
                return _note;
            }
            set
            {
                // Both fields change together on every assignment; NoteAsPlainText has only a
                // protected setter, so code outside the class hierarchy can change it only through
                // Note.
                _note = value;
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        private string _note;


		/// <summary>
		/// Deleted handler chain shared by every partition; OnDelete calls it before the base
		/// logic.
		/// </summary>
		public static Action<ISession, ModelActivityPartition> DeletedMethod { get; private set; }


		public static void AddDeletedMethod(Action<ISession, ModelActivityPartition> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityPartition>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, ModelActivityPartition> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivityPartition>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Updated handlers receive the changed property's name and are called from
		/// InvokeUpdatedMethods.
		/// </summary>
		public static Action<ISession, ModelActivityPartition, string> UpdatedMethod { get; private set; }

		public static void AddUpdatedMethod(Action<ISession, ModelActivityPartition, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityPartition, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, ModelActivityPartition, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivityPartition, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Saved handler chain shared by every partition; OnSave calls it after the base logic.
		/// </summary>
		public static Action<ISession, ModelActivityPartition> SavedMethod { get; private set; }

		public static void AddSavedMethod(Action<ISession, ModelActivityPartition> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityPartition>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, ModelActivityPartition> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivityPartition>)Delegate.Remove(SavedMethod, savedMethod);
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string NoteAsPlainText
		{
			[DebuggerStepThrough]
			get
			{
				return _noteAsPlainText;
			}
			protected set
			{
				_noteAsPlainText = value;
			}
		}

		private string _noteAsPlainText;


        /// <summary>
        /// Invokes all the updatemethods that have been defined
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
			// Partition handlers run first, then the base class's handlers; the null check skips
			// this step when none are registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
#pragma warning restore 1591
