namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Forms
{
    /// <summary>
    /// The members of a node that a form dialog mirrors onto the node while it is edited.
    /// </summary>
    public class FormStereoTypeModel
    {
        public string Name { get; set; }

        public string StereoType { get; set; }
    }

    /// <summary>
    /// The form members whose changes a node handler follows, by member name.
    /// </summary>
    public enum FormViewModelMemberType
    {
        Name,
        StereoType
    }
}
