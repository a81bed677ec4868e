/*
 * Creates, finds, updates and removes a class property in a model class, together with an optional
 * backing attribute. Both are named from one semantic name and typed by one type string. A caller
 * runs Init with the parent class and names, may set the getter, setter and attribute-connection
 * flags, then calls Generate. Generate locates existing elements by their derived technical names,
 * creates whichever are missing, and then updates signatures, access rights and code bodies. The
 * new-element flags set by Create decide, in Update, whether an element only gets its access right
 * or has its signature and name rewritten; Init clears those flags and the located elements.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Generators {

  // Helps to create and maintain a class property, which is backed by an attribute.
  // The property may be either handled automatically along the attributes of just provide a setter and getter.
  // - getter and setter may be generated or advised manually to provide a customized implementation.
  // - getter and setter may be configured to connect or not to connect with the backing attribute.
  // - the attribute may be provided externally or handled automatically along with the property.  
  public class AttributeBackedClassPropertyGenerator : IGenerator {
    private IClass _parentClass;
    private IAttribute _targetAttribute;
    private IClassProperty _targetProperty;
    private string _semanticTargetName;
    private string _targetTypeName;
    /// <summary>
    /// Set by Create and cleared by Init; Update gives a new element only its access right, because
    /// creation already applied its signature.
    /// </summary>
    private bool _attributeIsNew;
    private bool _propertyIsNew;
    /// <summary>
    /// When true, the property creates its own standard attribute and Update does not assign the
    /// property's Attribute link. Only the four-argument Init sets this, so the other overload
    /// keeps the previous value, which is false on a fresh instance.
    /// </summary>
    private bool _automaticAttrHandling;
    private bool _createPropertySetter = true;
    private bool _createPropertyGetter = true;
    private bool _connectWithAttribute = true;
    /// <summary>
    /// Passed to every signature and creation call on the model elements.
    /// </summary>
    protected readonly RiaSession _session;

    public AttributeBackedClassPropertyGenerator(RiaSession session) {
      _session = session;
    }

    public IClass ParentClass { get { return _parentClass; } }

    // Property getter and setter creation flags
    public bool CreatePropertySetter {
      get { return _createPropertySetter; }
      set { _createPropertySetter = value; }
    }

    public bool CreatePropertyGetter {
      get { return _createPropertyGetter; }
      set { _createPropertyGetter = value; }
    }

    // Setting thisMUST be done before Initialization
    public bool ConnectWithAttribute {
      get { return _connectWithAttribute; }
      set { _connectWithAttribute = value; }
    }

    // Available after successfull Create() or Exists()
    public IClassProperty TargetProperty { get { return _targetProperty; } protected set { _targetProperty = value; } }
    public IAttribute TargetAttribute { get { return _targetAttribute; } protected set { _targetAttribute = value; } }

    // Property initialization
    public void Init(IClass parentClass, string semanticTargetName, string targetTypeName) {
      _parentClass = parentClass;
      _semanticTargetName = semanticTargetName;
      _targetTypeName = targetTypeName;
      _attributeIsNew = false;
      _propertyIsNew = false;
      _targetAttribute = null;
      _targetProperty = null;
    }

    public void Init(IClass parentClass, string semanticTargetName, string targetTypeName, bool automaticAttrHandling) {
      _parentClass = parentClass;
      _semanticTargetName = semanticTargetName;
      _targetTypeName = targetTypeName;
      _attributeIsNew = false;
      _propertyIsNew = false;
      _targetAttribute = null;
      _targetProperty = null;
      _automaticAttrHandling = automaticAttrHandling;
    }

    public virtual void Generate() {
      Generate(null);
    }

    public virtual void Generate(string init) {
      // Exists runs a lookup only while an element is still unknown, and it is true only when both
      // property and attribute are known; Create then builds just the missing ones.
      if (!Exists()) {
        Create(init);
      }
      // Update runs on both paths, so elements that already existed get their signature and name
      // rewritten from the current semantic name and type.
      Update(init);
    }

    public virtual bool Exists() {
      if (_targetAttribute == null || _targetProperty == null) {
        LocateTarget();
      }
      return _targetAttribute != null && _targetProperty != null;
    }

    public virtual void LocateTarget() {
      if (_targetAttribute == null) {
        String technicalName = CreateTechnicalAttributeName();
        // Names are recomputed from the semantic name on each lookup, so a different semantic name
        // searches for different elements.
        _parentClass.Attributes.TryGetItem(
          delegate(IAttribute attr) {
            return attr.TechnicalName == technicalName;
          }, out _targetAttribute);
      }
      if (_targetProperty == null) {
        String technicalName = CreateTechnicalPropertyName();
        _parentClass.ClassProperties.TryGetItem(
          delegate(IClassProperty prop) {
            return prop.TechnicalName == technicalName;
          }, out _targetProperty);
      }
    }

    public virtual void Update() {
      Update(null);
    }

    /// <summary>
    /// The property must already be known through Exists or Create, and so must the attribute
    /// whenever ConnectWithAttribute is set, because both are dereferenced here.
    /// </summary>
    public virtual void Update(string init) {
      if (_connectWithAttribute) {
        if (_attributeIsNew) {
          _targetAttribute.AccessType = AccessRight.ACCESS_PRIVATE;
        } else {
          // Init text is appended with no separator: with type int and init " = 0", the signature
          // becomes int, a space, the attribute name, then " = 0".
          _targetAttribute.SetSignature(_session, CreateAttributeSignature() + (init ?? String.Empty));
          _targetAttribute.Name = _semanticTargetName;
        }
      }
      if (_propertyIsNew) {
        _targetProperty.AccessType = AccessRight.ACCESS_PUBLIC;
      } else {
        _targetProperty.SetSignature(_session, CreatePropertySignature());
        _targetProperty.Name = _semanticTargetName;
      }
      // In automatic mode this link is not assigned here; for a new attribute, CreateStdAttribute
      // has already tied it to the property.
      if (!_automaticAttrHandling && _connectWithAttribute) {
        _targetProperty.Attribute = _targetAttribute;
      }
      if (CreatePropertyGetter) {
        // A generated getter body needs the property not to be auto-implemented; a setter alone
        // leaves this flag unchanged.
        _targetProperty.IsAutoImplemented = false;
      }
      _targetProperty.HasGetterCode = CreatePropertyGetter;
      _targetProperty.HasSetterCode = CreatePropertySetter;
      if (CreatePropertySetter) {
        GenerateSetterBody();
      }
      if (CreatePropertyGetter) {
        GenerateGetterBody();
      }
    }

    protected virtual void GenerateGetterBody() {
      GenerateGetterOrSetterBody(false);
    }

    protected virtual void GenerateSetterBody() {
      GenerateGetterOrSetterBody(true);
    }

    private void GenerateGetterOrSetterBody(bool isSetter) {
      string bodyKind = isSetter ? "SetterBody" : "GetterBody";
      if (_connectWithAttribute) {
        var bodyBuilder = new CodeBuilder();
        bodyBuilder.Init(_targetProperty.Code, bodyKind, true);
        if (bodyBuilder.IsEmpty) {
          bodyBuilder.IncrIndent();
          bodyBuilder.AddLine(Const.COMMENT.CODE_NO_EDITING_NECESSARY);
          if (isSetter) {
            bodyBuilder.AddLine("this." + _targetAttribute.TechnicalName + " = value;");
          } else {
            bodyBuilder.AddLine("return this." + _targetAttribute.TechnicalName + ";");
          }
          bodyBuilder.DecrIndent();
          bodyBuilder.FlushCode();
        }
      } else {
        var warnBuilder = new CodeBuilder();
        warnBuilder.Init(_targetProperty.Code, bodyKind, true);
        if (warnBuilder.IsEmpty) {
          warnBuilder.IncrIndent();
          warnBuilder.AddLine(Const.COMMENT.TODO_REMOVE_WARNING_AFTER_COMPLETING_IMPLEMENTATION);
          warnBuilder.DecrIndent();
          warnBuilder.FlushCode();
        }
      }
    }

    // Remove element(s) generated at the current position.
    public virtual void Remove() {
      if (_targetProperty != null) {
        _targetProperty.Attribute = null; // if we remove a property, we also drop a potential attribute reference to prevent removal of potentially shared attributes.
        _targetProperty.Remove();
      }
      if (_targetAttribute != null) {
        _targetAttribute.Remove();
      }
    }

    public virtual void Create() {
      Create(null);
    }

    // Create response target elements within current Project, if they not already exist.
    // Responsibilities:
    // - Create backing Attribute and/or property (if necessary)
    public virtual void Create(string init) {
      // The property is created first because automatic attribute handling builds the attribute
      // from it in CreateAttribute.
      if (_targetProperty == null) {
        CreateProperty();
        _propertyIsNew = true;
      }
      // Without ConnectWithAttribute no attribute is created; CreateAttribute itself rejects the
      // call in that case.
      if (_targetAttribute == null && _connectWithAttribute) {
        CreateAttribute(init);
        _attributeIsNew = true;
      }
    }

    public virtual void CreateProperty() {
      _targetProperty = _parentClass.CreateOrUpdateClassPropertyByCode(_session, _semanticTargetName,
        CreatePropertySignature());
      Util.RejectIfCreationFailed(_targetProperty, _semanticTargetName, "Property", _parentClass);
    }

    public virtual void CreateAttribute() {
      CreateAttribute(null);
    }

    public virtual void CreateAttribute(string init) {
      RejectWithException.IfFalse(_connectWithAttribute, "Invalid operation. ConnectWithAttribute is not set.");
      string attrSig = CreateAttributeSignature() + (init ?? String.Empty);
      if (!_automaticAttrHandling) {
        _targetAttribute = _parentClass.CreateOrUpdateAttributeByCode(_session, _semanticTargetName, attrSig);
        Util.RejectIfCreationFailed(_targetAttribute, _semanticTargetName, "Attribute", _parentClass);
      } else {
        // This branch needs _targetProperty to exist already. The standard attribute it creates
        // gets the same signature the manual branch would use, and then becomes the tracked
        // attribute.
        _targetProperty.CreateStdAttribute(_session);
        Util.RejectIfCreationFailed(_targetProperty.Attribute, _semanticTargetName, "Attribute", _parentClass);
        _targetProperty.Attribute.SetSignature(_session, attrSig);
        _targetAttribute = _targetProperty.Attribute;
      }
    }

    protected virtual string CreateTechnicalPropertyName() {
      return ElementName.Create(_semanticTargetName).ToCamelCase(true).ToIdentifier().Value;
    }

    protected virtual string CreateTechnicalAttributeName() {
      // Built from the same semantic name as the property name, but with an underscore appended
      // and the first letter lowered; LocateTarget searches for exactly this name.
      return ElementName.Create(_semanticTargetName).Append("_").ToCamelCase().FirstToLower().ToIdentifier().Value;
    }

    protected virtual string CreatePropertySignature() {
      string signature = CreateTypeString() + " " + CreateTechnicalPropertyName();
      return signature;
    }

    protected virtual string CreateAttributeSignature() {
      string signature = CreateTypeString() + " " + CreateTechnicalAttributeName();
      return signature;
    }

    /// <summary>
    /// Subclasses may override this to change the type text used in both the property and attribute
    /// signatures.
    /// </summary>
    protected virtual string CreateTypeString() {
      return _targetTypeName;
    }
  }
}
