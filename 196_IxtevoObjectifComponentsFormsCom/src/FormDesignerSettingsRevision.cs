/*
 * Exposes a stored revision of a form designer settings element as typed values: its name,
 * stereotype, properties, a boolean setting, the referenced form and the owning database user. The
 * revision class keeps the session and the underlying element revision, and its constructor
 * rejects null for either. The Form and DatabaseUser getters return a related revision directly
 * when it already has the typed class, and otherwise load it through the session. The extension
 * methods start from a live FormDesignerSettings wrapper, fetch its revisions by revision point or
 * by time span, keep only those whose subtype name matches, and wrap each in a new revision
 * object.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions;

[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
[RevisionOfDomainEntityWrapper(typeof(FormDesignerSettings))]
public class FormDesignerSettingsRevision : AbstractDomainEntityWrapperRevision
{
    /// <summary>
    /// Used by Form and DatabaseUser to load a related revision when it is not already of the typed
    /// class.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    public IDomainElementRevision Instance { get; private set; }

    /// <summary>
    /// Returns the IElementRevision.Id.
    /// Returns 0 when element revision instance is not set.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id => this.Instance is IElementRevision ? Instance.Id : 0;

    /// <summary>
    /// Returns the version number of the IElementRevision.
    /// Returns 0 when element revision instance is not set.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version => this.Instance is IElementRevision ? Instance.Version : 0;

    public override object GetInstance()
    {
        return this.Instance;
    }

    #region Properties

    /// <summary>
    /// Unlike Id and Version, this reads Instance without a check; it relies on the constructor
    /// having rejected a null instance.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name => Instance.Name;


    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => Instance.StereoType;

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
    #endregion

    public FormDesignerSettingsRevision(RiaSession session, IDomainElementRevision instance)
    {
        if (session == null) {
            throw new ArgumentNullException("session");
        }

        if (instance == null) {
            throw new ArgumentNullException("instance");
        }

        RiaSession = session;
        this.Instance = instance;
    }


    #region Domain-oriented properties

    [DomainElementProperty]
    public bool ShowTechnicalPropertyNames
    {
        get
        {
            var ret = false;
            // Takes the first property named ShowTechnicalPropertyNames. The result is false when
            // no such property exists or its ValueAsBool is null; a stored true gives true.
            var pp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ShowTechnicalPropertyNames");
            if (pp != null)
            {
                if (pp.ValueAsBool != null)
                {
                    ret = pp.ValueAsBool.Value;
                }
            }
            return ret;
        }
    }

    [Subsets(typeof(IElementRevision), "ReferencedElement")]
    public virtual FormRevision Form
    {
        get
        {
            var reference = this.Instance?.ReferencedElement;

            if (reference == null)
            {
                return null;
            }

            // A reference that already is a FormRevision is returned as is, so no session query is
            // made.
            if (reference is FormRevision formRevision)
            {
                return formRevision;
            }

            // Otherwise the form is queried by the reference's id at its context revision point.
            return RiaSession.QueryEntity<FormRevision>(reference.Id, reference.ContextRevisionPointId);

        }
    }

    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual DatabaseUserRevision DatabaseUser
    {
        get
        {

            // The owner comes from Parent and is resolved the same way as Form: null stays null, a
            // typed revision is returned directly, anything else is queried.
            var owner = Instance?.Parent;

            if (owner == null)
            {
                return null;
            }

            if (owner is DatabaseUserRevision databaseUser)
            {
                return databaseUser;
            }

            return RiaSession.QueryEntity<DatabaseUserRevision>(owner.Id, owner.ContextRevisionPointId);

        }
    }

    #endregion
}

public static class FormDesignerSettingsRevisionExtension
{
    public static FormDesignerSettingsRevision GetRevisionByRevisionPointId(this FormDesignerSettings wrapper, RiaSession session, long revisionPointId)
    {
        if (wrapper == null) {
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }

        if (session == null) {
            throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        // Zero counts as an unset revision point and is rejected before any lookup.
        if (revisionPointId == 0) {
            throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

        var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

        // A missing revision, or one whose subtype name is not the FormDesignerSettings type,
        // yields null instead of a wrapper.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings")
        {
            return new FormDesignerSettingsRevision(session, revision);
        }

        return null;
    }

    public static IList<FormDesignerSettingsRevision> GetRevisionsByRevisionTime(this FormDesignerSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
        if (wrapper == null) {
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }

        if (session == null) {
            throw new ArgumentException("RiaSession cannot be null.", "session");
        }

        // Equal start and end times pass this check, so a single instant is a valid range.
        if (startRevisionTime > endRevisionTime) {
            throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

        IList<FormDesignerSettingsRevision> result = new List<FormDesignerSettingsRevision>();

        // A wrapper without an instance gives an empty list rather than an exception.
        if (wrapper.Instance == null)
        {
            return result;
        }

        // Revisions of other subtypes within the range are dropped, and the order of the kept ones
        // follows the instance's result.
        foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings"))
        {
            result.Add(new FormDesignerSettingsRevision(session, element));
        }

        return result;
    }
}
