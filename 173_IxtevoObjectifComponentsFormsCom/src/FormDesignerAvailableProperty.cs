/*
 * Describes one property that a form designer can offer, including its name, type, binary and
 * large-text formats, subset, element and collection flags, context stereotype and localizations.
 * The constructor stores every argument, then may rewrite the name of an "ArtifactParent" path so
 * that it shows the context stereotype. After construction only two values can change:
 * SetContextIsSource replaces the source flag, and ForceCanRelationshipBeSourceOrTarget turns on
 * the relationship flag. LocalizedPropertyName is computed on each read from the stored name, so
 * it reflects any rewrite the constructor made.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  [DebuggerDisplay("\\{AvailableProperty, PropertyName={PropertyName}, PropertyType={PropertyType}\\}")]
  public class FormDesignerAvailableProperty
  {
    private readonly string _propertyName;
    private readonly string _propertyType;
    private readonly ByteArrayFormat _byteArrayFormat;
    private readonly LargeTextFormat _largeTextFormat;
    private readonly bool _isSubsetsProperty;
    private readonly bool _isElementProperty;
    /// <summary>
    /// This field is not readonly because SetContextIsSource replaces it after construction. It is
    /// null when the caller gives no contextIsSource argument.
    /// </summary>
    private bool? _contextIsSource;
    private readonly bool _isCollectionProperty;
    /// <summary>
    /// This field is not readonly because ForceCanRelationshipBeSourceOrTarget can set it. Code can
    /// only turn it from false to true, never back.
    /// </summary>
    private bool _canRelationshipBeSourceOrTarget;
    private readonly string _contextStereoType;
    private readonly IList<LocalizationKeyInfo> _localizations;

    public FormDesignerAvailableProperty(string propertyName, string propertyType, bool isCollectionProperty,
                                         ByteArrayFormat byteArrayFormat = ByteArrayFormat.Undefined,
                                         LargeTextFormat largeTextFormat = LargeTextFormat.Undefined,
                                         bool isSubsetsProperty = false, bool isElementProperty = false,
                                         bool? contextIsSource = null, string contextStereoType = null,
                                         IList<LocalizationKeyInfo> localizations = null,
                                         bool canRelationshipBeSourceOrTarget = false)
    {
      _propertyName = propertyName;
      _propertyType = propertyType;
      _byteArrayFormat = byteArrayFormat;
      _largeTextFormat = largeTextFormat;
      _isSubsetsProperty = isSubsetsProperty;
      _isElementProperty = isElementProperty;
      _contextIsSource = contextIsSource;
      _contextStereoType = contextStereoType;
      _localizations = localizations;
      _isCollectionProperty = isCollectionProperty;
      _canRelationshipBeSourceOrTarget = canRelationshipBeSourceOrTarget;

      // The rewrite runs only when a stereotype is given and the name begins with
      // "ArtifactParent". StartsWith is called on propertyName, so propertyName must not be null
      // whenever contextStereoType is non-empty.
      if ((!string.IsNullOrEmpty(contextStereoType)) && propertyName.StartsWith("ArtifactParent"))
      {
        // RemoveEmptyEntries drops empty segments, so "ArtifactParent..Title" also counts as two
        // segments.
        var splittedName = propertyName.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
        switch (splittedName.Length)
        {
          case 1:
            // With a single segment, "ArtifactParent" and stereotype "Doc" become "ArtifactParent
            // (Doc)".
            _propertyName = $"{_propertyName} ({contextStereoType})";
            return;
          case 2:
            // The stereotype goes after the first segment. For example, "ArtifactParent.Title"
            // becomes "ArtifactParent (Doc).Title". Empty segments were removed, so
            // "ArtifactParent.Title." also ends up as "ArtifactParent (Doc).Title".
            _propertyName = $"{splittedName[0]} ({contextStereoType}).{splittedName[1]}";
            return;
          // Paths with three or more segments keep their name unchanged. All fields were assigned
          // above, so returning early here leaves nothing unset.
          default:
            return;
        }

      }
    }

    public string PropertyName
    {
      get
      {
        return _propertyName;
      }
    }

    public string PropertyType
    {
      get
      {
        return _propertyType;
      }
    }

    public ByteArrayFormat ByteArrayFormat
    {
      get
      {
        return _byteArrayFormat;
      }
    }

    public LargeTextFormat LargeTextFormat
    {
      get
      {
        return _largeTextFormat;
      }
    }

    public bool IsSubsetsProperty
    {
      get
      {
        return _isSubsetsProperty;
      }
    }

    public bool IsElementProperty
    {
      get
      {
        return _isElementProperty;
      }
    }

    public bool? ContextIsSource
    {
      get
      {
        return _contextIsSource;
      }
    }

    public string ContextStereoType
    {
      get
      {
        return _contextStereoType;
      }
    }

    public IList<LocalizationKeyInfo> Localizations
    {
      get
      {
        return _localizations;
      }
    }

    /// <summary>
    /// The localized path is built from the stored name, which may be the rewritten one, using "."
    /// as the segment separator. _localizations is passed as it stands, and it is null when the
    /// constructor was given none.
    /// </summary>
    public string LocalizedPropertyName
    {
      get
      {
        return _localizations.GetLocalizedNavigationPath(_propertyName, ".");
      }
    }

    public bool IsCollectionProperty
    {
      get
      {
        return _isCollectionProperty;
      }
    }

    public bool CanRelationshipBeSourceOrTarget
    {
      get
      {
        return _canRelationshipBeSourceOrTarget;
      }
    }

    /// <summary>
    /// Null is accepted, so callers can return the flag to its unset state.
    /// </summary>
    public void SetContextIsSource(bool? value)
    {
      _contextIsSource = value;
    }

    /// <summary>
    /// This is a one-way switch: nothing in this class sets the flag back to false.
    /// </summary>
    public void ForceCanRelationshipBeSourceOrTarget()
    {
      _canRelationshipBeSourceOrTarget = true;
    }
  }
}
