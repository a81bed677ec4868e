/*
 * Default font family and point size, plus a CSS font shorthand string for web client chart axis
 * labels.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class DefaultFontConstants
    {
        public const String DefaultFontFamily = "Calibri";
        public const double DefaultFontSize = 11; 
        public const String WebClientChartAxisLabelStyle = "12px OpenSans, sans-serif"; 
    }
}
