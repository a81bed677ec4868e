namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums
{
   /// <summary>
   /// Define the unit for the full page size.
   /// </summary>
   public enum ProjectPlanExportPageSizeUnit
   {
      /// <summary>
      /// Unit in which export page width and height are given.
      /// </summary>
      Inch,
      Millimeter,
      Centimeter,
      Point
   }
}
