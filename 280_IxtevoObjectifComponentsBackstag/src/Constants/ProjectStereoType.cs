/*
 * Three stereotype kinds. With no explicit values they number 0, 1 and 2.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants
{
    public enum ProjectStereoType
    {
        Project,
        Program,
        Portfolio
    }
}
