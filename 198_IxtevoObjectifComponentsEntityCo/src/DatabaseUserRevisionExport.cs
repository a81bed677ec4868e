/*
 * Serializes a database-user revision into XMI for a revision export, and hands every shared
 * element step to context.IElementRevisionExportInstance before adding its own parts.
 * WriteXmiValueAttributes writes the user's scalar fields as attributes. Login, the flags and
 * ExportImportRights are written unconditionally, while strings, byte arrays and nullable
 * date-times are written only when ExportProperty allows them and the value is not null. The
 * single EmployeePresence child is handled in two phases keyed by the string "EmployeePresence":
 * MarkChildren finds it and records it under the parent, and WriteXmiObjectElements later looks it
 * up by that key and writes it. GetEntity stamps the context's revision point onto each loaded
 * revision.
 */
using System;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class DatabaseUserRevisionExport : EntityRevisionExportBase<DatabaseUserRevision, RevisionExportContext>
	{
		/// <summary>
		/// The base element attributes are written first, so the user attributes follow them on the
		/// same element, in the order of these calls.
		/// </summary>
		public override void WriteXmiValueAttributes(DatabaseUserRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Login has no ExportProperty or null check, unlike the optional fields below.
			writer.WriteAttributeString("Login", entity.Login);
			// Optional fields need both checks: ExportProperty lets the context exclude the
			// property, and a null value produces no attribute at all rather than an empty one.
			if (ExportProperty("FullName", context))
			{
				if (entity.FullName != null)
				{
					writer.WriteAttributeString("FullName", entity.FullName);
				}
			}
			if (ExportProperty("PasswordHash", context))
			{
				if (entity.PasswordHash != null)
				{
					// Byte arrays are Base64-encoded, so three bytes become four characters.
					writer.WriteAttributeString("PasswordHash", Convert.ToBase64String(entity.PasswordHash));
				}
			}
			if (ExportProperty("PasswordSalt", context))
			{
				if (entity.PasswordSalt != null)
				{
					writer.WriteAttributeString("PasswordSalt", Convert.ToBase64String(entity.PasswordSalt));
				}
			}
			// XmlConvert writes booleans as lowercase "true" or "false", not the "True" or "False"
			// that bool.ToString gives.
			writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
			writer.WriteAttributeString("IsAdministrator", XmlConvert.ToString(entity.IsAdministrator));
			if (ExportProperty("Photo", context))
			{
				if (entity.Photo != null)
				{
					writer.WriteAttributeString("Photo", Convert.ToBase64String(entity.Photo));
				}
			}
			writer.WriteAttributeString("CanLogin", XmlConvert.ToString(entity.CanLogin));
			if (ExportProperty("EMail", context))
			{
				if (entity.EMail != null)
				{
					writer.WriteAttributeString("EMail", entity.EMail);
				}
			}
			if (ExportProperty("Initials", context))
			{
				if (entity.Initials != null)
				{
					writer.WriteAttributeString("Initials", entity.Initials);
				}
			}
			if (ExportProperty("Phone", context))
			{
				if (entity.Phone != null)
				{
					writer.WriteAttributeString("Phone", entity.Phone);
				}
			}
			if (ExportProperty("Mobile", context))
			{
				if (entity.Mobile != null)
				{
					writer.WriteAttributeString("Mobile", entity.Mobile);
				}
			}
			if (ExportProperty("ActiveDirectorySecurityIdentifier", context))
			{
				if (entity.ActiveDirectorySecurityIdentifier != null)
				{
					writer.WriteAttributeString("ActiveDirectorySecurityIdentifier", entity.ActiveDirectorySecurityIdentifier);
				}
			}
			writer.WriteAttributeString("IsNamedUserLicenseAssigned", XmlConvert.ToString(entity.IsNamedUserLicenseAssigned));
			// The enum goes through the context's XmlEnumConvert instead of XmlConvert, so its
			// text form is decided there.
			writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));
			if (ExportProperty("TemporaryPasswordHash", context))
			{
				if (entity.TemporaryPasswordHash != null)
				{
					writer.WriteAttributeString("TemporaryPasswordHash", Convert.ToBase64String(entity.TemporaryPasswordHash));
				}
			}
			if (ExportProperty("TemporaryPasswordSalt", context))
			{
				if (entity.TemporaryPasswordSalt != null)
				{
					writer.WriteAttributeString("TemporaryPasswordSalt", Convert.ToBase64String(entity.TemporaryPasswordSalt));
				}
			}
			if (ExportProperty("TemporaryPasswordExpirationDateTime", context))
			{
				if (entity.TemporaryPasswordExpirationDateTime != null)
				{
					// .Value is read only after the null check. Utc mode converts a local time to
					// UTC and writes it with a trailing Z.
					writer.WriteAttributeString("TemporaryPasswordExpirationDateTime", XmlConvert.ToString(entity.TemporaryPasswordExpirationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			writer.WriteAttributeString("UseTwoFactorAuthentication", XmlConvert.ToString(entity.UseTwoFactorAuthentication));
			if (ExportProperty("PasswordModificationDateTime", context))
			{
				if (entity.PasswordModificationDateTime != null)
				{
					writer.WriteAttributeString("PasswordModificationDateTime", XmlConvert.ToString(entity.PasswordModificationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			writer.WriteAttributeString("PasswordDoesNotExpire", XmlConvert.ToString(entity.PasswordDoesNotExpire));
			writer.WriteAttributeString("UserCanNotChangePassword", XmlConvert.ToString(entity.UserCanNotChangePassword));
			writer.WriteAttributeString("PasswordHasToBeChangedAtNextLogin", XmlConvert.ToString(entity.PasswordHasToBeChangedAtNextLogin));
			writer.WriteAttributeString("IsTwoFactorAuthenticationConfigured", XmlConvert.ToString(entity.IsTwoFactorAuthenticationConfigured));
			if (ExportProperty("TwoFactorAuthenticationSecret", context))
			{
				if (entity.TwoFactorAuthenticationSecret != null)
				{
					writer.WriteAttributeString("TwoFactorAuthenticationSecret", Convert.ToBase64String(entity.TwoFactorAuthenticationSecret));
				}
			}
			if (ExportProperty("TemporaryTwoFactorAuthenticationSecret", context))
			{
				if (entity.TemporaryTwoFactorAuthenticationSecret != null)
				{
					writer.WriteAttributeString("TemporaryTwoFactorAuthenticationSecret", Convert.ToBase64String(entity.TemporaryTwoFactorAuthenticationSecret));
				}
			}
			if (ExportProperty("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", context))
			{
				if (entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime != null)
				{
					writer.WriteAttributeString("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", XmlConvert.ToString(entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			writer.WriteAttributeString("CanOnlyAssignUsersFromOwnOrganization", XmlConvert.ToString(entity.CanOnlyAssignUsersFromOwnOrganization));
		}

		/// <summary>
		/// Only the shared element references are written, because a database user adds no
		/// reference attributes of its own.
		/// </summary>
		public override void WriteXmiReferenceAttributes(DatabaseUserRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}
		
		public override void WriteFileStreamReferences(DatabaseUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteFileStreams(DatabaseUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		/// <summary>
		/// The base element children come first. EmployeePresence follows only if MarkChildren
		/// recorded it for this identifier, and that lookup needs the same "EmployeePresence" key
		/// string used there.
		/// </summary>
		public override void WriteXmiObjectElements(DatabaseUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			EntityIdentifier childEmployeePresenceIdentifier = GetMarkedChildIdentifier(entityIdentifier, "EmployeePresence", context);
			if (childEmployeePresenceIdentifier != null)
			{
				// The exporter is chosen by the child's runtime type, as stored in its identifier.
				context.GetExporterInstance(childEmployeePresenceIdentifier.Type)
					.Write(childEmployeePresenceIdentifier, "EmployeePresence", writer, context);
			}
		}

		public override void MarkDependencies(DatabaseUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// The child is marked together with its own children and then registered under the parent.
		/// If the user has no EmployeePresence, nothing is registered and no child element is
		/// written later.
		/// </summary>
		public override void MarkChildren(DatabaseUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			EntityIdentifier childEmployeePresenceIdentifier = GetChildEmployeePresenceIdentifier(entity, context);
			if (childEmployeePresenceIdentifier != null)
			{
				context.GetExporterInstance(childEmployeePresenceIdentifier.Type).MarkForExportWithChildren(childEmployeePresenceIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "EmployeePresence", childEmployeePresenceIdentifier, context);
			}
		}

		public override string GetUuid(DatabaseUserRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		
		public override string GetOuid(DatabaseUserRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		
		public override string GetCuid(DatabaseUserRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// DatabaseUserId is the identifier that GetXmiId joins to the type name.
		/// </summary>
		public override object GetEntityIdentifier(DatabaseUserRevision entity, RevisionExportContext context)
		{
			  return entity.DatabaseUserId;
		}
		
		/// <summary>
		/// The type name comes from the RevisionedEntityTypeAttribute on the runtime type. For
		/// example, a type named X with identifier 42 gives "X_42".
		/// </summary>
		public override string GetXmiId(DatabaseUserRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return $"{typeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}
		
		/// <summary>
		/// This writes xmi:type as a qualified name in context.EntitiesNamespace, using the prefix
		/// the writer holds for that namespace.
		/// </summary>
		public override void WriteTypeAttribute(DatabaseUserRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(typeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// The base loads the revision, and then the context's revision point is copied onto it, so
		/// each loaded revision carries the revision point of this export.
		/// </summary>
		public override DatabaseUserRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			DatabaseUserRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// Returns null when context.RevisionExportCache yields no EmployeePresence. Otherwise the
		/// identifier pairs the child's runtime type with the key that EntityManager gives for it.
		/// </summary>
		private EntityIdentifier GetChildEmployeePresenceIdentifier(DatabaseUserRevision entity, RevisionExportContext context)
		{
			EmployeePresenceRevision childEmployeePresence = entity.GetEmployeePresence(context.RevisionExportCache);
			if (childEmployeePresence != null)
			{
				return new EntityIdentifier(childEmployeePresence.GetType(), EntityManager.GetIdentifier(childEmployeePresence, context));
			}
			return null;
		}
	}
}
