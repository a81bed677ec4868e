/*
 * Converts page sizes between inches and the export units at 25.4 mm, 2.54 cm or 72 points per
 * inch. The two methods invert each other, so 8.5 inches gives 215.9 mm and 215.9 mm gives 8.5
 * inches.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
	public class ProjectPlanExportPageSizeCalculator
	{		
		public static double GetSizeInUnit(double sizeInInch, ProjectPlanExportPageSizeUnit unit)
		{
			switch (unit)
			{
				case ProjectPlanExportPageSizeUnit.Inch:
					return sizeInInch;
				case ProjectPlanExportPageSizeUnit.Millimeter:
					return sizeInInch*25.4;
				case ProjectPlanExportPageSizeUnit.Centimeter:
					return sizeInInch*2.54;
				case ProjectPlanExportPageSizeUnit.Point:
					return sizeInInch*72;
				// An unknown unit gives NaN instead of throwing, and any arithmetic done with that
				// NaN later also gives NaN.
				default:
					return double.NaN;
			}
		}
		
		public static double GetSizeInInch(double size, ProjectPlanExportPageSizeUnit unit)
		{
			switch (unit)
			{
				case ProjectPlanExportPageSizeUnit.Inch:
					return size;
				case ProjectPlanExportPageSizeUnit.Millimeter:
					return size/25.4;
				case ProjectPlanExportPageSizeUnit.Centimeter:
					return size/2.54;
				case ProjectPlanExportPageSizeUnit.Point:
					return size/72;
				default:
					return double.NaN;
			}
		}
	}
}
