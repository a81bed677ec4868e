/*
 * Provides, for eight wrapper types, a pair of extension methods that fetch past revisions of the
 * wrapped entity and return them as typed revision objects. GetRevisionByRevisionPointId validates
 * its arguments and asks wrapper.Instance for the revision at one revision point. It wraps that
 * revision only when its SubtypeName equals the wrapper type's full name, and returns null
 * otherwise. GetRevisionsByRevisionTime validates a closed time range, asks the instance for every
 * revision in it, keeps those of the matching subtype and wraps each with the caller's session.
 * Several wrapper types read through one shared revision interface (four node types use
 * IAbstractDiagramNodeRevision, two link types use IAbstractDiagramEdgeRevision), so the subtype
 * check is what limits results to the wrapper's own type. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	#region Wrappers & Revisions

	/// <summary>
	///	Type extension class for <see cref="FlowPortPartNode"/>.
	/// </summary>
	public static class FlowPortPartNodeRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="FlowPortPartNodeRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static FlowPortPartNodeRevision GetRevisionByRevisionPointId( this FlowPortPartNode wrapper, RiaSession session, long revisionPointId )
		{
			// The guards run before any lookup, so a null wrapper or session fails with an
			// ArgumentException naming that parameter instead of reaching the entity.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// Zero counts as an unset id; any other value, negative included, passes and is left
			// to the instance lookup to resolve.
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// The result is typed by the shared node revision interface, so it may describe a
			// different node subtype than FlowPortPartNode.
			IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // typeof(...).ToString() gives the namespace-qualified name, so SubtypeName must carry
            // that full name; renaming or moving the wrapper class would make every lookup return
            // null. A missing revision and a subtype mismatch both end in null, so callers cannot
            // tell them apart.
            if ( revision != null && revision.SubtypeName == typeof( FlowPortPartNode ).ToString() )
                return new FlowPortPartNodeRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="FlowPortPartNodeRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="FlowPortPartNodeRevision"/> instances, which are from given time period</returns>
		public static IList<FlowPortPartNodeRevision> GetRevisionsByRevisionTime( this FlowPortPartNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// The range is closed: start and end at the same instant pass, while a start one tick
			// after the end throws.
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			// Created before the instance check so a wrapper without an entity yields an empty
			// list, never null.
			IList<FlowPortPartNodeRevision> revisions = new List<FlowPortPartNodeRevision>();
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramNodeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Where is deferred, so the comparison runs only while the foreach below enumerates
            // it, once per element of revs.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( FlowPortPartNode ).ToString() );

			// Each kept revision is wrapped with the caller's session, and the list keeps the
			// order in which revs returned them.
			foreach( var r in sameTypeRevisions )
				revisions.Add( new FlowPortPartNodeRevision( session, r ) );

			return revisions;
		}
	} // class FlowPortPartNodeRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="ConnectorRelationshipLink"/>.
	/// </summary>
	public static class ConnectorRelationshipLinkRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="ConnectorRelationshipLinkRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static ConnectorRelationshipLinkRevision GetRevisionByRevisionPointId( this ConnectorRelationshipLink wrapper, RiaSession session, long revisionPointId )
		{
			// The checks run in the order wrapper, session, id, so when several arguments are bad
			// the first failing check decides the exception.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// Link revisions come through IAbstractDiagramEdgeRevision, which
			// GeneralisationRelationshipLink also uses; the subtype comparison below separates the
			// two.
			IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // A revision whose SubtypeName held the GeneralisationRelationshipLink name would fail
            // this test and produce null, even though the lookup found it.
            if ( revision != null && revision.SubtypeName == typeof( ConnectorRelationshipLink ).ToString() )
                return new ConnectorRelationshipLinkRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="ConnectorRelationshipLinkRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="ConnectorRelationshipLinkRevision"/> instances, which are from given time period</returns>
		public static IList<ConnectorRelationshipLinkRevision> GetRevisionsByRevisionTime( this ConnectorRelationshipLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// A reversed range throws rather than returning an empty list; the exception names
			// startRevisionTime whichever bound is off.
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<ConnectorRelationshipLinkRevision> revisions = new List<ConnectorRelationshipLinkRevision>();
			// This method accepts a wrapper with no entity and returns the empty list, while the
			// single-revision lookup dereferences Instance directly.
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramEdgeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Only revisions tagged with the ConnectorRelationshipLink full name survive; with no
            // matches the list stays empty.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( ConnectorRelationshipLink ).ToString() );

			foreach( var r in sameTypeRevisions )
				revisions.Add( new ConnectorRelationshipLinkRevision( session, r ) );

			return revisions;
		}
	} // class ConnectorRelationshipLinkRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="GeneralisationRelationship"/>.
	/// </summary>
	public static class GeneralisationRelationshipRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="GeneralisationRelationshipRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static GeneralisationRelationshipRevision GetRevisionByRevisionPointId( this GeneralisationRelationship wrapper, RiaSession session, long revisionPointId )
		{
			// Argument checks match the other extensions, so callers get the same exception types
			// and parameter names across all eight wrapper types.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// This entity yields IDomainDependencyRevision rather than a diagram revision
			// interface, but validation, subtype test and wrapping follow the same steps.
			IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // The wrapper is built from the session and the raw revision; a null or mismatched
            // revision returns null instead of throwing.
            if ( revision != null && revision.SubtypeName == typeof( GeneralisationRelationship ).ToString() )
                return new GeneralisationRelationshipRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="GeneralisationRelationshipRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="GeneralisationRelationshipRevision"/> instances, which are from given time period</returns>
		public static IList<GeneralisationRelationshipRevision> GetRevisionsByRevisionTime( this GeneralisationRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// DateTime comparison here uses ticks only, so bounds of different DateTimeKind are
			// compared as if they shared one clock.
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<GeneralisationRelationshipRevision> revisions = new List<GeneralisationRelationshipRevision>();
			// Returning before the lookup avoids calling GetRevisionsByRevisionTime on a null
			// entity.
			if( wrapper.Instance == null )
				return revisions;

			IList<IDomainDependencyRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Dependency revisions of other subtypes are dropped by this comparison with the
            // GeneralisationRelationship full name.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( GeneralisationRelationship ).ToString() );

			// One revision object is created per match; with three matching revisions in the range
			// the list holds three entries, in source order.
			foreach( var r in sameTypeRevisions )
				revisions.Add( new GeneralisationRelationshipRevision( session, r ) );

			return revisions;
		}
	} // class GeneralisationRelationshipRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="GeneralisationRelationshipLink"/>.
	/// </summary>
	public static class GeneralisationRelationshipLinkRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="GeneralisationRelationshipLinkRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static GeneralisationRelationshipLinkRevision GetRevisionByRevisionPointId( this GeneralisationRelationshipLink wrapper, RiaSession session, long revisionPointId )
		{
			// Validation precedes the lookup; a null wrapper throws here rather than a null
			// reference further on.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// Same edge revision interface as ConnectorRelationshipLink, so the result still has
			// to be checked for subtype.
			IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // Wrapped only when SubtypeName is the GeneralisationRelationshipLink full name;
            // anything else returns null.
            if ( revision != null && revision.SubtypeName == typeof( GeneralisationRelationshipLink ).ToString() )
                return new GeneralisationRelationshipLinkRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="GeneralisationRelationshipLinkRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="GeneralisationRelationshipLinkRevision"/> instances, which are from given time period</returns>
		public static IList<GeneralisationRelationshipLinkRevision> GetRevisionsByRevisionTime( this GeneralisationRelationshipLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// Equal bounds are accepted, which asks for the revisions at a single instant.
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<GeneralisationRelationshipLinkRevision> revisions = new List<GeneralisationRelationshipLinkRevision>();
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramEdgeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Filters the shared edge revisions down to this link type before any wrapper object
            // is created.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( GeneralisationRelationshipLink ).ToString() );

			// Every wrapper receives the same session instance that the caller passed in.
			foreach( var r in sameTypeRevisions )
				revisions.Add( new GeneralisationRelationshipLinkRevision( session, r ) );

			return revisions;
		}
	} // class GeneralisationRelationshipLinkRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="GeneralisationSet"/>.
	/// </summary>
	public static class GeneralisationSetRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="GeneralisationSetRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static GeneralisationSetRevision GetRevisionByRevisionPointId( this GeneralisationSet wrapper, RiaSession session, long revisionPointId )
		{
			// The id check rejects only zero; existence of the revision point is not verified
			// here.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// GeneralisationSet reads through IDomainElementRevision, a different interface from
			// the diagram node and edge types in this file.
			IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // The subtype comparison still applies, so an element revision of another subtype
            // gives null.
            if ( revision != null && revision.SubtypeName == typeof( GeneralisationSet ).ToString() )
                return new GeneralisationSetRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="GeneralisationSetRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="GeneralisationSetRevision"/> instances, which are from given time period</returns>
		public static IList<GeneralisationSetRevision> GetRevisionsByRevisionTime( this GeneralisationSet wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			// Checked before the entity test, so a reversed range throws even when the wrapper has
			// no entity.
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<GeneralisationSetRevision> revisions = new List<GeneralisationSetRevision>();
			// An entity-less wrapper returns the empty list after the arguments are validated.
			if( wrapper.Instance == null )
				return revisions;

			IList<IDomainElementRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Keeps only element revisions tagged with the GeneralisationSet full name.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( GeneralisationSet ).ToString() );

			foreach( var r in sameTypeRevisions )
				revisions.Add( new GeneralisationSetRevision( session, r ) );

			return revisions;
		}
	} // class GeneralisationSetRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="GeneralisationSetNode"/>.
	/// </summary>
	public static class GeneralisationSetNodeRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="GeneralisationSetNodeRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static GeneralisationSetNodeRevision GetRevisionByRevisionPointId( this GeneralisationSetNode wrapper, RiaSession session, long revisionPointId )
		{
			// Checks are identical to those of the other node wrappers in this file.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// The node revision found here may belong to any of the node subtypes that share
			// IAbstractDiagramNodeRevision.
			IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // Returns a GeneralisationSetNodeRevision only for a matching subtype; otherwise null.
            if ( revision != null && revision.SubtypeName == typeof( GeneralisationSetNode ).ToString() )
                return new GeneralisationSetNodeRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="GeneralisationSetNodeRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="GeneralisationSetNodeRevision"/> instances, which are from given time period</returns>
		public static IList<GeneralisationSetNodeRevision> GetRevisionsByRevisionTime( this GeneralisationSetNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<GeneralisationSetNodeRevision> revisions = new List<GeneralisationSetNodeRevision>();
			// The empty list is returned without querying when there is no entity to ask.
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramNodeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Drops node revisions whose SubtypeName names another node type, such as
            // FlowPortPartNode.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( GeneralisationSetNode ).ToString() );

			foreach( var r in sameTypeRevisions )
				revisions.Add( new GeneralisationSetNodeRevision( session, r ) );

			return revisions;
		}
	} // class GeneralisationSetNodeRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="RequirementBlockDiagramNode"/>.
	/// </summary>
	public static class RequirementBlockDiagramNodeRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="RequirementBlockDiagramNodeRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static RequirementBlockDiagramNodeRevision GetRevisionByRevisionPointId( this RequirementBlockDiagramNode wrapper, RiaSession session, long revisionPointId )
		{
			// Guards run first so no lookup is attempted with incomplete arguments.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// The raw node revision still needs the subtype check below before it is wrapped.
			IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // Only a revision tagged with the RequirementBlockDiagramNode full name is wrapped;
            // the internal-block node has its own name and does not match.
            if ( revision != null && revision.SubtypeName == typeof( RequirementBlockDiagramNode ).ToString() )
                return new RequirementBlockDiagramNodeRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="RequirementBlockDiagramNodeRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="RequirementBlockDiagramNodeRevision"/> instances, which are from given time period</returns>
		public static IList<RequirementBlockDiagramNodeRevision> GetRevisionsByRevisionTime( this RequirementBlockDiagramNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<RequirementBlockDiagramNodeRevision> revisions = new List<RequirementBlockDiagramNodeRevision>();
			// A wrapper without an entity yields an empty list instead of an exception.
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramNodeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // The filtered sequence is lazy and is consumed once, by the loop below.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( RequirementBlockDiagramNode ).ToString() );

			// Each match becomes a RequirementBlockDiagramNodeRevision bound to the caller's
			// session.
			foreach( var r in sameTypeRevisions )
				revisions.Add( new RequirementBlockDiagramNodeRevision( session, r ) );

			return revisions;
		}
	} // class RequirementBlockDiagramNodeRevisionExtension

	/// <summary>
	///	Type extension class for <see cref="RequirementInternalBlockDiagramNode"/>.
	/// </summary>
	public static class RequirementInternalBlockDiagramNodeRevisionExtension
	{
		/// <summary>
		///	Gets revisionpoint-instance of <see cref="RequirementInternalBlockDiagramNodeRevision"/> from <see cref="RevisionPoint"/> id.
		/// </summary>
		/// <returns>Revision instance, which is connected to given revisionPointId</returns>
		public static RequirementInternalBlockDiagramNodeRevision GetRevisionByRevisionPointId( this RequirementInternalBlockDiagramNode wrapper, RiaSession session, long revisionPointId )
		{
			// Same validation as the other wrappers: null wrapper, null session and a zero id all
			// throw.
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( revisionPointId == 0 )
				throw new ArgumentException( "RevisionPointId is not set.", "revisionPointId" );

			// Node revisions come through the shared interface, so the subtype test below is
			// required.
			IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId( session, revisionPointId );

            // Matches only the RequirementInternalBlockDiagramNode full name, which differs from
            // the RequirementBlockDiagramNode name, so the two node types never pick up each
            // other's revisions.
            if ( revision != null && revision.SubtypeName == typeof( RequirementInternalBlockDiagramNode ).ToString() )
                return new RequirementInternalBlockDiagramNodeRevision( session, revision );
            else
                return null;
		}

		/// <summary>
		///	Gets <see cref="RequirementInternalBlockDiagramNodeRevision"/> instance from given time period.
		/// </summary>
		/// <returns><see cref="RequirementInternalBlockDiagramNodeRevision"/> instances, which are from given time period</returns>
		public static IList<RequirementInternalBlockDiagramNodeRevision> GetRevisionsByRevisionTime( this RequirementInternalBlockDiagramNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime )
		{
			if( wrapper == null )
				throw new ArgumentException( "DomainEntityWrapper cannot be null.", "wrapper" );
			if( session == null )
				throw new ArgumentException( "RiaSession cannot be null.", "session" );
			if( startRevisionTime > endRevisionTime )
				throw new ArgumentException( "Start revision time can't be bigger than end date.", "startRevisionTime" );

			IList<RequirementInternalBlockDiagramNodeRevision> revisions = new List<RequirementInternalBlockDiagramNodeRevision>();
			// Returns the empty list when the wrapper holds no entity.
			if( wrapper.Instance == null )
				return revisions;

			IList<IAbstractDiagramNodeRevision> revs = wrapper.Instance.GetRevisionsByRevisionTime( session, startRevisionTime, endRevisionTime );
            // Keeps only revisions whose SubtypeName equals this wrapper type's full name.
            var sameTypeRevisions = revs.Where(( el ) => el.SubtypeName == typeof( RequirementInternalBlockDiagramNode ).ToString() );

			foreach( var r in sameTypeRevisions )
				revisions.Add( new RequirementInternalBlockDiagramNodeRevision( session, r ) );

			// The list may be empty but is never null.
			return revisions;
		}
	} // class RequirementInternalBlockDiagramNodeRevisionExtension

	#endregion
} // Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
