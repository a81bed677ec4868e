using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
	/// <summary>
	/// Describes one selectable entity property for guard configuration, together with the
	/// stereotype it belongs to.
	/// </summary>
	public class EntityPropertyInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EntityPropertyInfo"/> class.
		/// </summary>
		/// <param name="propertyKey">The property key.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="stereoTypeName">Name of the stereo type.</param>
		/// <param name="isArtifactProperty">
		/// Flag indicating whether this is an <see cref="Artifact"/> property or an
		/// property of the <see cref="Element"/>. It is not possible to determine this from the properties of this class at
		/// the time of reading from the model.
		/// </param>
		public EntityPropertyInfo(string propertyKey, string propertyName, IStereoType stereoTypeName, bool isArtifactProperty)
		{
			// The artifact flag has to be passed in by the caller, because it cannot be derived
			// from the key, name or stereotype.
			PropertyKey = propertyKey;
			PropertyName = propertyName;
			StereoType = stereoTypeName;
			IsArtifactProperty = isArtifactProperty;
		}

		public string PropertyKey { get; private set; }
		public string PropertyName { get; private set; }
		public IStereoType StereoType { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this is an <see cref="Artifact"/> property or an property of the <see cref="Element"/>.
		/// </summary>
		/// <value><c>true</c> if this is an <see cref="Artifact"/> property; otherwise, <c>false</c>.</value>
		public bool IsArtifactProperty { get; private set; }
	}
}
