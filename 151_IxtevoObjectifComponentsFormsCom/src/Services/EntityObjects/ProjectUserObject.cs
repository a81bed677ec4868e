/*
 * Wraps a project user, either the live entity or one of its revisions, and reads the linked
 * database user's full name once at construction so later reads need no navigation.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class ProjectUserObject : ElementObject
  {
    public ProjectUserObject(RiaSession session, ProjectUser entity)
      : base(session, entity)
    {
      // Any missing link in the chain from entity to user to database user gives an empty name
      // rather than null.
      if (entity?.User?.DatabaseUser == null)
      {
        FullName = string.Empty;
        return;
      }
      FullName = entity.User.DatabaseUser.FullName;
    }

    public ProjectUserObject(RiaSession session, ProjectUserRevision revision)
      : base(session, revision)
    {
      if (revision?.User?.DatabaseUser == null)
      {
        FullName = string.Empty;
        return;
      }
      FullName = revision.User.DatabaseUser.FullName;
    }

    public string FullName { get; private set; }
  }
}
