/*
 * Kinds of resources that can be assigned to an activity in the editors.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors
{
	public enum ActivityResourceKind
	{
		ProjectUser,
		ProjectGroup,
		ResourceRequest
	}
}
