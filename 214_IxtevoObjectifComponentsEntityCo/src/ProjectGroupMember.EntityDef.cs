using System;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Represents a group member that can be a project group or a project user.
	/// (xtnilist+)
	/// </summary>
	public partial class ProjectGroupMember
	{
		#region Attributes

		private long _id;
		/// <summary>
		/// This value is 0 until the first save, and set to -1 once delete begins. The IsEntity*
		/// properties are derived from it.
		/// </summary>
		private long _version;
		private bool _isDefaultRoleMembership;
		private int _semanticVersion;
		private bool _stub;
		private System.Guid _cuid;
		private System.Guid _uuid;
		private long _roleWeight;
		/// <summary>
		/// These static handler lists are shared by every instance and every session in the
		/// process.
		/// </summary>
		private static Func<ProjectGroupMember, ISession, string> _validationMethod;
		private System.Guid _ouid;
		private static Action<ISession, ProjectGroupMember> _deletedMethod;
		private static Action<ISession, ProjectGroupMember, string> _updatedMethod;
		private static Action<ISession, ProjectGroupMember> _savedMethod;
		private ProjectGroup _memberProjectGroup;
		private ProjectUser _memberProjectUser;
		private ProjectGroup _projectGroup;

		#region NonSpecific
		/// <summary>
		/// Reference back to the current session instance.
		/// (xtnreference-a)
		/// </summary>
		protected ISession _session;
		#endregion

		private double _relativeAvailability;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectGroupMember"/> class.
		/// </summary>
		public ProjectGroupMember()
		{
		}
	}
}
