namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    #region StandardPortRealizesLinkRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="StandardPortRealizesLinkRevision" />
    /// </summary>
    public static class StandardPortRealizesLinkRevisionExtension
    {
        /// <summary>
        /// Get the standard port realizes link revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision.
        /// </returns>
        public static StandardPortRealizesLinkRevision GetRevisionByRevisionPointId(this StandardPortRealizesLink wrapper, RiaSession session, long revisionPointId)
        {
            // The checks run in a fixed order: wrapper, then session, then revision point id. A
            // call with several bad arguments always reports the first one in that order.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is the only rejected id value. Negative ids pass this check and go on to the
            // lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The lookup runs against the underlying entity, so it can return a revision stored
            // under a different subtype than this wrapper's kind.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype must equal the full type name exactly, using an ordinal, case-sensitive
            // match. A revision of another kind therefore gives null, just as a missing revision
            // does. If the wrapper type is renamed or moved to another namespace, this literal
            // must change with it, or every lookup returns null.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"
                       ? new StandardPortRealizesLinkRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the standard port realizes link revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision}.
        /// </returns>
        public static IList<StandardPortRealizesLinkRevision> GetRevisionsByRevisionTime(this StandardPortRealizesLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times pass this check, so a single instant is a valid span. Only
            // a reversed span throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // A new list is built on every call, so the caller owns it. Changing it does not
            // affect later calls.
            IList<StandardPortRealizesLinkRevision> revisions = new List<StandardPortRealizesLinkRevision>();

            var instance = wrapper.Instance;
            // If there is no underlying entity, the method returns the empty list rather than
            // throwing. Callers cannot tell this case apart from a span that holds no revisions.
            if (instance == null)
            {
                return revisions;
            }

            // Revisions of any other subtype are skipped without error. The result keeps the order
            // the entity returns and may be shorter than the raw history, or empty. The string
            // must match the wrapper's full type name exactly.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
            {
                // Each wrapper is given the same session that was passed in, so it is tied to the
                // caller's session.
                revisions.Add(new StandardPortRealizesLinkRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region StandardPortUsesLinkRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="StandardPortUsesLinkRevision" />
    /// </summary>
    public static class StandardPortUsesLinkRevisionExtension
    {
        /// <summary>
        /// Get the port uses link revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision.
        /// </returns>
        public static StandardPortUsesLinkRevision GetRevisionByRevisionPointId(this StandardPortUsesLink wrapper, RiaSession session, long revisionPointId)
        {
            // Same guard order as the other lookups: wrapper, then session, then revision point
            // id.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            if (revisionPointId == 0L)
            {
                // Only zero counts as an unset id. Any other value, negative ones included, goes
                // on to the lookup.
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Both a missing revision and a revision stored under another subtype give null. The
            // literal must track the full name of the link wrapper type.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"
                       ? new StandardPortUsesLinkRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the standard port uses link revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesLinkRevision}.
        /// </returns>
        public static IList<StandardPortUsesLinkRevision> GetRevisionsByRevisionTime(this StandardPortUsesLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A span whose start equals its end is accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<StandardPortUsesLinkRevision> revisions = new List<StandardPortUsesLinkRevision>();

            var instance = wrapper.Instance;
            // With no underlying entity, the result is an empty list instead of an exception.
            if (instance == null)
            {
                return revisions;
            }

            // The ordinal match on the full subtype name drops revisions of other kinds and keeps
            // the entity's order.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
            {
                revisions.Add(new StandardPortUsesLinkRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region QuantityKindRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="QuantityKindRevision" />
    /// </summary>
    public static class QuantityKindRevisionExtension
    {
        /// <summary>
        /// Get the quantity kind revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindRevision.
        /// </returns>
        public static QuantityKindRevision GetRevisionByRevisionPointId(this QuantityKind wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is rejected as unset. All other ids are passed to the lookup unchanged.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The result is null unless the revision exists and its subtype is exactly the
            // quantity kind wrapper's full type name.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind"
                       ? new QuantityKindRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the quantity kind revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindRevision}.
        /// </returns>
        public static IList<QuantityKindRevision> GetRevisionsByRevisionTime(this QuantityKind wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal bounds are allowed. Only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<QuantityKindRevision> revisions = new List<QuantityKindRevision>();

            var instance = wrapper.Instance;
            // A missing underlying entity gives an empty list, not an error.
            if (instance == null)
            {
                return revisions;
            }

            // Only revisions whose subtype matches exactly are wrapped. The count can be lower
            // than the entity's raw history for the span.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind"))
            {
                revisions.Add(new QuantityKindRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region UnitRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="UnitRevision" />
    /// </summary>
    public static class UnitRevisionExtension
    {
        /// <summary>
        /// Get the unit revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitRevision.
        /// </returns>
        public static UnitRevision GetRevisionByRevisionPointId(this Unit wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero marks an unset id and throws. Other values go to the lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The match is an exact, case-sensitive comparison with the unit wrapper's full type
            // name. Any mismatch gives null.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit"
                       ? new UnitRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the unit revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitRevision}.
        /// </returns>
        public static IList<UnitRevision> GetRevisionsByRevisionTime(this Unit wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A zero-length span passes.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<UnitRevision> revisions = new List<UnitRevision>();

            var instance = wrapper.Instance;
            // With no underlying entity, an empty list is returned.
            if (instance == null)
            {
                return revisions;
            }

            // Revisions of other subtypes are filtered out, and the order from the entity is kept.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit"))
            {
                revisions.Add(new UnitRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region BlockValueTypeRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="BlockValueTypeRevision" />
    /// </summary>
    public static class BlockValueTypeRevisionExtension
    {
        /// <summary>
        /// Get the block value type revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision.
        /// </returns>
        public static BlockValueTypeRevision GetRevisionByRevisionPointId(this BlockValueType wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is the only id refused here.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null covers both "no revision at that point" and "revision of another kind".
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"
                       ? new BlockValueTypeRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the block value type revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision}.
        /// </returns>
        public static IList<BlockValueTypeRevision> GetRevisionsByRevisionTime(this BlockValueType wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Start may equal end. A reversed span throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<BlockValueTypeRevision> revisions = new List<BlockValueTypeRevision>();

            var instance = wrapper.Instance;
            // The empty list returned here is a new instance owned by the caller.
            if (instance == null)
            {
                return revisions;
            }

            // An exact subtype match keeps only value type revisions, in source order.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"))
            {
                revisions.Add(new BlockValueTypeRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region UnitNodeRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="UnitNodeRevision" />
    /// </summary>
    public static class UnitNodeRevisionExtension
    {
        /// <summary>
        /// Get the unit node revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision.
        /// </returns>
        public static UnitNodeRevision GetRevisionByRevisionPointId(this UnitNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as unset and throws. Other ids go to the lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The full unit node type name must match exactly, or the result is null.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"
                       ? new UnitNodeRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the unit node revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitNodeRevision}.
        /// </returns>
        public static IList<UnitNodeRevision> GetRevisionsByRevisionTime(this UnitNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are accepted as a valid span.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<UnitNodeRevision> revisions = new List<UnitNodeRevision>();

            var instance = wrapper.Instance;
            // With no underlying entity, the result is empty instead of an exception.
            if (instance == null)
            {
                return revisions;
            }

            // Only revisions whose subtype equals the unit node type name are kept, in the
            // entity's order.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"))
            {
                revisions.Add(new UnitNodeRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region QuantityKindNodeRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="QuantityKindNodeRevision" />
    /// </summary>
    public static class QuantityKindNodeRevisionExtension
    {
        /// <summary>
        /// Get the quantity kind node revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision.
        /// </returns>
        public static QuantityKindNodeRevision GetRevisionByRevisionPointId(this QuantityKindNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is rejected as unset. Negative ids are not checked here.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null is returned when the revision is absent or belongs to another subtype.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"
                       ? new QuantityKindNodeRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the quantity kind node revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindNodeRevision}.
        /// </returns>
        public static IList<QuantityKindNodeRevision> GetRevisionsByRevisionTime(this QuantityKindNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only a start later than the end throws. Equal times pass.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<QuantityKindNodeRevision> revisions = new List<QuantityKindNodeRevision>();

            var instance = wrapper.Instance;
            // A missing underlying entity yields an empty list.
            if (instance == null)
            {
                return revisions;
            }

            // An ordinal match on the full quantity kind node name filters the history. The order
            // is kept.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"))
            {
                revisions.Add(new QuantityKindNodeRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

    #region BlockValueTypeNodeRevision

    /// <summary>
    /// Define the extension methods for entity wrapper <cref see="BlockValueTypeNodeRevision" />
    /// </summary>
    public static class BlockValueTypeNodeRevisionExtension
    {
        /// <summary>
        /// Get the block value type node revisions by certain revision point id.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="revisionPointId">
        /// The revision Point Id
        /// </param>
        /// <returns>
        /// The Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision.
        /// </returns>
        public static BlockValueTypeNodeRevision GetRevisionByRevisionPointId(this BlockValueTypeNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is the one id value refused before the lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The result is null unless the revision exists and its subtype is exactly the block
            // value type node name.
            return revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"
                       ? new BlockValueTypeNodeRevision(session, revision)
                       : null;
        }

        /// <summary>
        /// Get the block value type node revisions by certain revision time.
        /// </summary>
        /// <param name="wrapper">
        /// The wrapper
        /// </param>
        /// <param name="session">
        /// The session
        /// </param>
        /// <param name="startRevisionTime">
        /// The start revision time
        /// </param>
        /// <param name="endRevisionTime">
        /// The end revision time
        /// </param>
        /// <returns>
        /// The IList{Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision}.
        /// </returns>
        public static IList<BlockValueTypeNodeRevision> GetRevisionsByRevisionTime(this BlockValueTypeNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal bounds form a valid single-instant span.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<BlockValueTypeNodeRevision> revisions = new List<BlockValueTypeNodeRevision>();

            var instance = wrapper.Instance;
            // With no underlying entity, an empty, caller-owned list is returned.
            if (instance == null)
            {
                return revisions;
            }

            // Revisions of other kinds are dropped without error. Those kept follow the entity's
            // order, and each is wrapped with the caller's session.
            foreach (var revision in instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))
            {
                revisions.Add(new BlockValueTypeNodeRevision(session, revision));
            }

            return revisions;
        }
    }
    #endregion

}
