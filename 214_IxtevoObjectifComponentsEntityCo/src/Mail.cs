/*
 * Defines three NHibernate-mapped entities: a mail message, a relationship that attaches a file
 * product to a mail, and a relationship from one project to another. Every mail property setter
 * stores its value and then raises the update hooks. Each class keeps static multicast delegates
 * for validation, save, delete and update, so a handler registered once applies to every instance
 * of that class in the process. The lifecycle overrides call these hooks around the base
 * behaviour, and Validate merges the messages from all validation handlers into one
 * ValidationFailure. The relationship getters turn lazy proxies into real entities through the
 * instance's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Representerar e-post i systemet.
	/// </summary>
	[SemanticEntityName("Mail")]
	public class Mail : IElement
	{

		/// <summary>Gets or sets the subject.</summary>
		/// <value>The subject.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string Subject
		{
			get { return _subject; }
			set
			{
				// The field is written before the update hooks run, so handlers that read Subject
				// already see the new value; the other setters in this class follow the same
				// pattern.
				_subject = value;
				InvokeUpdatedMethods("Subject");
			}
		}

		/// <summary>Gets or sets the body.</summary>
		/// <value>The body.</value>
		[LargeTextFormat("RTF")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string Body
		{
			get { return _body; }
			set
			{
				// Update handlers fire before BodyAsPlainText is recomputed on the next line, so a
				// handler reacting to "Body" still reads the plain text derived from the previous
				// body.
				_body = value;
				InvokeUpdatedMethods("Body");
				BodyAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		/// <summary>The to field in the mail, i.e. who the mail is sent to.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string To
		{
			get { return _to; }
			set
			{
				_to = value;
				InvokeUpdatedMethods("To");
			}
		}


		/// <summary>The cc field.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string CC
		{
			get { return _cC; }
			set
			{
				_cC = value;
				InvokeUpdatedMethods("CC");
			}
		}

		/// <summary>The bcc field.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string Bcc
		{
			get { return _bcc; }
			set
			{
				_bcc = value;
				InvokeUpdatedMethods("Bcc");
			}
		}

		/// <summary>The from field in a mail.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string From
		{
			get { return _from; }
			set
			{
				_from = value;
				InvokeUpdatedMethods("From");
			}
		}


		/// <summary>The priority on the mail.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual MailPriority MailPriority
		{
			get { return _mailPriority; }
			set
			{
				_mailPriority = value;
				InvokeUpdatedMethods("MailPriority");
			}
		}

		/// <summary>
		/// Returns a string for the body with all RTF formatting stripped out.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string BodyAsPlainText
		{
			get { return _bodyAsPlainText; }
			// In this class only the Body setter assigns it, and the assignment raises no update
			// hooks, so the stored plain text can only change when Body is set.
			protected set { _bodyAsPlainText = value; }
		}

		/// <summary>
		/// A static multicast delegate shared by every Mail; it is null until a handler is added
		/// and becomes null again once the last handler is removed.
		/// </summary>
		public static Func<Mail, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new combined delegate as a single reference
			// write.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Combining with += appends to the invocation list, so adding the same handler twice makes
		/// it run twice on each Validate.
		/// </summary>
		public static void AddValidationMethod(Func<Mail, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<Mail, ISession, string> validationMethod)
		{
			// Delegate removal takes out the last matching entry in the invocation list; removing
			// a handler that was never added leaves the list unchanged.
			ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Handlers are invoked from OnDelete before the base deletion logic runs.
		/// </summary>
		public static Action<ISession, Mail> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, Mail> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, Mail> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Handlers are invoked from InvokeUpdatedMethods with the changed property's name, for
		/// example "Seen" after the Seen setter runs.
		/// </summary>
		public static Action<ISession, Mail, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, Mail, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, Mail, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Handlers are invoked from OnSave after the base save logic has run.
		/// </summary>
		public static Action<ISession, Mail> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, Mail> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, Mail> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>The attachment relationships owned by the mail.</summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<MailAttachmentRship> ChildMailAttachmentRships
		{
			get
			{
				// A new list is built on each read, so the returned collection is a snapshot and
				// does not follow later changes to OwnedElements.
				IList<MailAttachmentRship> rships = new List<MailAttachmentRship>();
				// When OwnedElements is null the result is an empty collection, not null; elements
				// of other types are skipped by the as-cast.
				if (OwnedElements != null)
				{
					foreach (IElement element in OwnedElements)
					{
						MailAttachmentRship rship = element as MailAttachmentRship;
						if (rship != null)
						{
							rships.Add(rship);
						}
					}
				}
				return new ReadOnlyCollection<MailAttachmentRship>(rships);
			}
		}

		/// <summary>The mailbox that owns the mail.</summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Mailbox Mailbox
		{
			get
			{
				// A lazy proxy is reloaded through the session by its Id and then unproxied, so
				// callers get the concrete Mailbox rather than a proxy object.
				IElement owner = InternalGetOwner();
				// Without a session, the raw owner is passed on, and the as-cast below gives null
				// when that object is not a Mailbox.
				if (owner is INHibernateProxy && _session != null)
				{
					owner = _session.Get<Mailbox>(owner.Id);
					if (owner != null)
					{
						owner = (Mailbox)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as Mailbox;
			}
			set
			{
				// Owner is assigned only when it is currently null or differs from the value.
				// Setting null while Owner is null still assigns null.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>The attachment relationships in which the mail is the client.</summary>
		[Subsets(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<MailAttachmentRship> MailAttachmentRships
		{
			get
			{
				IList<MailAttachmentRship> rships = new List<MailAttachmentRship>();
				// Same filtering as ChildMailAttachmentRships, but over the Servers relationships:
				// it yields an empty snapshot when Servers is null and drops entries that are not
				// attachment relationships.
				if (Servers != null)
				{
					foreach (IDependsRelationship relationship in Servers)
					{
						MailAttachmentRship rship = relationship as MailAttachmentRship;
						if (rship != null)
						{
							rships.Add(rship);
						}
					}
				}
				return new ReadOnlyCollection<MailAttachmentRship>(rships);
			}
		}

		/// <summary>When the mail was received.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual DateTime? ReceiveDateTime
		{
			get { return _receiveDateTime; }
			set
			{
				_receiveDateTime = value;
				InvokeUpdatedMethods("ReceiveDateTime");
			}
		}

		/// <summary>The thread topic of the mail.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string ThreadTopic
		{
			get { return _threadTopic; }
			set
			{
				_threadTopic = value;
				InvokeUpdatedMethods("ThreadTopic");
			}
		}

		/// <summary>The message id of the mail.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string MessageId
		{
			get { return _messageId; }
			set
			{
				_messageId = value;
				InvokeUpdatedMethods("MessageId");
			}
		}

		/// <summary>Whether the mail has been seen.</summary>
		public virtual bool Seen
		{
			get { return _seen; }
			set
			{
				_seen = value;
				InvokeUpdatedMethods("Seen");
			}
		}

		/// <summary>The protocol the mail was received with.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual MailReceiveProtocolKind MailReceiveProtocol
		{
			get { return _mailReceiveProtocol; }
			set
			{
				_mailReceiveProtocol = value;
				InvokeUpdatedMethods("MailReceiveProtocol");
			}
		}

		/// <summary>
		/// The Mail-specific static handlers run before the base notification; if one of them
		/// throws, the base notification is skipped.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}

		#region Private fields

		private string _subject;
		private string _body;
		private string _to;
		private string _cC;
		private string _bcc;
		private string _from;
		private MailPriority _mailPriority;
		private string _bodyAsPlainText;

		/// <summary>
		/// These four static fields hold the shared hook lists behind the public static properties
		/// above.
		/// </summary>
		private static Func<Mail, ISession, string> _validationMethod;
		private static Action<ISession, Mail> _deletedMethod;
		private static Action<ISession, Mail, string> _updatedMethod;
		private static Action<ISession, Mail> _savedMethod;

		private DateTime? _receiveDateTime;
		private string _threadTopic;
		private string _messageId;
		private bool _seen;
		private MailReceiveProtocolKind _mailReceiveProtocol;

		#endregion

		#region OnLoad/Create/Delete -methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// The base save runs first, so the saved handlers run only if it returns without
			// throwing.
			base.OnSave();

			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Delete handlers run while the mail still exists, before base.OnDelete. An exception
			// from a handler stops the base deletion.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		public override void Validate()
		{
			// Base validation runs first; if it throws, no registered validation handler is
			// called.
			base.Validate();

			String message;

			if (ValidationMethod != null)
			{
				message = string.Empty;

				// Each handler is called separately through the invocation list, in the order it
				// was added. Invoking the multicast delegate directly would return only the last
				// handler's result.
				foreach (Func<Mail, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<Mail, ISession, string>>())
				{
					string result = func(this, _session);
					if (!string.IsNullOrEmpty(result))
					{
						// Non-empty results are joined with newlines; for example, handlers that
						// return "A", "" and "B" give "A" + NewLine + "B".
						message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
					}
				}

				// The exception is thrown only if at least one handler returned a non-empty
				// string, so handlers that return null or "" mark the mail as valid.
				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Links a mail, as owner and client element, to a FileProduct as server element, and has its
	/// own static hooks that are separate from those of Mail.
	/// </summary>
	[SemanticEntityName("MailAttachmentRship")]
	public class MailAttachmentRship : IDependsRelationship
	{
		public static Func<MailAttachmentRship, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<MailAttachmentRship, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<MailAttachmentRship, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		public static Action<ISession, MailAttachmentRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, MailAttachmentRship> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, MailAttachmentRship> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		public static Action<ISession, MailAttachmentRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, MailAttachmentRship, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, MailAttachmentRship, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public static Action<ISession, MailAttachmentRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, MailAttachmentRship> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, MailAttachmentRship> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>The mail that owns the relationship.</summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Mail ParentMail
		{
			get
			{
				// As in Mail.Mailbox, a proxied owner is loaded by Id through the session and
				// unproxied when a session is present.
				IElement owner = InternalGetOwner();
				if (owner is INHibernateProxy && _session != null)
				{
					owner = _session.Get<Mail>(owner.Id);
					if (owner != null)
					{
						owner = (Mail)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as Mail;
			}
			set
			{
				// The owner is reassigned only when it is null or not equal to the value.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>The mail the file is attached to.</summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual Mail Mail
		{
			get
			{
				// The client element gets the same proxy resolution as the owner, but is read
				// through InternalGetClientElement.
				IElement client = InternalGetClientElement();
				if (client is INHibernateProxy && _session != null)
				{
					client = _session.Get<Mail>(client.Id);
					if (client != null)
					{
						client = (Mail)_session.GetSessionImplementation().PersistenceContext.Unproxy(client);
					}
				}
				return client as Mail;
			}
			set
			{
				// ClientElement is written only when it is unset or differs from the value.
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}

		/// <summary>The attached file.</summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual FileProduct FileProduct
		{
			get
			{
				// The attached file is the server element; a proxy is replaced by the FileProduct
				// loaded from the session and then unproxied.
				IElement server = InternalGetServerElement();
				if (server is INHibernateProxy && _session != null)
				{
					server = _session.Get<FileProduct>(server.Id);
					if (server != null)
					{
						server = (FileProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(server);
					}
				}
				return server as FileProduct;
			}
			set
			{
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

		/// <summary>
		/// The static update handlers for this relationship run before the base notification, as in
		/// Mail.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}

		#region Private fields

		private static Func<MailAttachmentRship, ISession, string> _validationMethod;
		private static Action<ISession, MailAttachmentRship> _deletedMethod;
		private static Action<ISession, MailAttachmentRship, string> _updatedMethod;
		private static Action<ISession, MailAttachmentRship> _savedMethod;

		#endregion

		#region OnLoad/Create/Delete -methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// The saved handlers run after the base save completes.
			base.OnSave();

			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// The delete handlers run before the base delete and can stop it by throwing.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();

			String message;

			if (ValidationMethod != null)
			{
				message = string.Empty;

				// The results of all validation handlers are gathered in registration order and
				// joined with newlines; any non-empty result causes a ValidationFailure.
				foreach (Func<MailAttachmentRship, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<MailAttachmentRship, ISession, string>>())
				{
					string result = func(this, _session);
					if (!string.IsNullOrEmpty(result))
					{
						message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
					}
				}

				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Relates two Project entities: ReferringProject is the client element and ReferencedProject
	/// is the server element, while ParentReferringProject reads the owner. The static hook lists
	/// here are separate from those of the other two classes.
	/// </summary>
	[SemanticEntityName("ProjectReference")]
	public class ProjectReference : IDependsRelationship
	{
		public static Func<ProjectReference, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<ProjectReference, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<ProjectReference, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		public static Action<ISession, ProjectReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, ProjectReference> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, ProjectReference> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		public static Action<ISession, ProjectReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, ProjectReference, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ProjectReference, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public static Action<ISession, ProjectReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, ProjectReference> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, ProjectReference> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>The project that owns the reference.</summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Project ParentReferringProject
		{
			get
			{
				// A proxied owner is reloaded as a Project by Id and unproxied when a session is
				// available; otherwise the as-cast decides the result.
				IElement owner = InternalGetOwner();
				if (owner is INHibernateProxy && _session != null)
				{
					owner = _session.Get<Project>(owner.Id);
					if (owner != null)
					{
						owner = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as Project;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>The project that refers to another project.</summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual Project ReferringProject
		{
			get
			{
				// The referring project comes from the client element and is resolved from a proxy
				// in the same way as the owner.
				IElement client = InternalGetClientElement();
				if (client is INHibernateProxy && _session != null)
				{
					client = _session.Get<Project>(client.Id);
					if (client != null)
					{
						client = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(client);
					}
				}
				return client as Project;
			}
			set
			{
				// Reassigning the same project leaves ClientElement untouched.
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}

		/// <summary>The project that is referred to.</summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual Project ReferencedProject
		{
			get
			{
				// The referenced project comes from the server element and is resolved the same
				// way; it returns null when the element is not a Project.
				IElement server = InternalGetServerElement();
				if (server is INHibernateProxy && _session != null)
				{
					server = _session.Get<Project>(server.Id);
					if (server != null)
					{
						server = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(server);
					}
				}
				return server as Project;
			}
			set
			{
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

		/// <summary>
		/// The static ProjectReference update handlers receive the property name before the base
		/// notification runs.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}

		#region Private fields

		private static Func<ProjectReference, ISession, string> _validationMethod;
		private static Action<ISession, ProjectReference> _deletedMethod;
		private static Action<ISession, ProjectReference, string> _updatedMethod;
		private static Action<ISession, ProjectReference> _savedMethod;

		#endregion

		#region OnLoad/Create/Delete -methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// The save handlers run after base.OnSave returns.
			base.OnSave();

			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// The delete handlers run while the reference is still in place, before base.OnDelete.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();

			String message;

			if (ValidationMethod != null)
			{
				message = string.Empty;

				// Each validation handler is called individually and every non-empty message is
				// kept, so a single exception reports all failures together.
				foreach (Func<ProjectReference, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<ProjectReference, ISession, string>>())
				{
					string result = func(this, _session);
					if (!string.IsNullOrEmpty(result))
					{
						message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
					}
				}

				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}

		#endregion
	}
}
