using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  /// <summary>
  /// Task definition entity; its revisions are read through TaskDefinitionRevisionExtension.
  /// </summary>
  public partial class TaskDefinition
  {
#pragma warning disable 0169, 0649     // Disable warnings: Field 'field' is never assigned to, and will always have its default value null.
    // Mapped properties. Backing fields used by NHibernate for lazyloading and dirty checkings.
    private long _id;
    private Guid _uuid;
#pragma warning restore 0169, 0649

    public TaskDefinition() {
    }

    public virtual long Id
    {
      get { return _id; }
    }

    public virtual Guid Uuid
    {
      get { return _uuid; }
    }
  }
}
