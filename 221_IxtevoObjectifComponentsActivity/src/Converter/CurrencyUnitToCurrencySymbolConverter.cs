namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Convert the curreny unit (for example "EUR") to a currency symbol(for example "€").
    /// 
    /// If the currency unit is unknown the curreny unit ist returned.    
    /// </summary>
    public class CurrencyUnitToCurrencySymbolConverter : IValueConverter
    {
        /// <summary>
        /// ISO currency code to local symbol, filled once from the specific cultures of the running
        /// system.
        /// </summary>
        private Dictionary<string, string> CurrencySymbolsByCode;
        public static CurrencyUnitToCurrencySymbolConverter Instance = new CurrencyUnitToCurrencySymbolConverter();
        private CurrencyUnitToCurrencySymbolConverter()
        {
            InitCurrencySymbols();
        }

        /// <summary>
        /// Convert the curreny unit (for example "EUR") to a currency symbol(for example "€")
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string symbol;
            if (value is string && CurrencySymbolsByCode.TryGetValue(value.ToString(), out symbol))
                return symbol;

            // Unknown codes and non-string values are returned unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        private void InitCurrencySymbols()
        {
            CurrencySymbolsByCode = new Dictionary<string, string>();

            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                var r = new RegionInfo(culture.Name);

                // Several regions share a code, so the first culture enumerated supplies the
                // symbol for it.
                if (!CurrencySymbolsByCode.ContainsKey(r.ISOCurrencySymbol))
                {
                    CurrencySymbolsByCode.Add(r.ISOCurrencySymbol, r.CurrencySymbol);
                }
            }
        }
    }
}
