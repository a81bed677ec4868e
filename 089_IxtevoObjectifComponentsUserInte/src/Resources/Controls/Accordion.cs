/*
 * An items control that lets one boolean switch its scrolling between pixel steps and item steps.
 * Setting IsPixelScrollUnit runs a change callback. The callback uses reflection to search the
 * accordion's attached dependency properties for one named "ScrollUnit". It then picks that
 * property's enum values named "Pixel" and "Item" by their text and writes the matching one back
 * onto the accordion. The enum type is never named in code, so if any piece is missing the scroll
 * unit is simply left unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class Accordion : ItemsControl
    {
        /// <summary>
        /// Registered as attached even though it also has an instance wrapper. The default is
        /// false, so the callback first fires when the value becomes true; until then the scroll
        /// unit keeps whatever value it already had.
        /// </summary>
        public static readonly DependencyProperty IsPixelScrollUnitProperty = DependencyProperty.RegisterAttached("IsPixelScrollUnit", typeof(bool), typeof(Accordion), new PropertyMetadata(false, OnIsPixelScrollUnitChanged));

        static Accordion()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Accordion), new FrameworkPropertyMetadata(typeof(Accordion)));
        }
        public bool IsPixelScrollUnit
        {
            get => (bool)GetValue(IsPixelScrollUnitProperty);
            set => SetValue(IsPixelScrollUnitProperty, value);
        }

        private static void OnIsPixelScrollUnitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is Accordion accordion))
            {
                return;
            }

            SetScrollUnitPixelEnum(accordion, (bool)e.NewValue);
        }

        private static void SetScrollUnitPixelEnum(Accordion accordion, bool isPixelScrollUnit)
        {
            var scrollUnitDependencyProperty = GetAttachedProperties(accordion).FirstOrDefault(dependencyProperty => dependencyProperty.Name == "ScrollUnit");
            if (scrollUnitDependencyProperty == null)
            {
                return;
            }

            var scrollUnitEnumValues = scrollUnitDependencyProperty.PropertyType.GetEnumValues().Cast<Enum>().ToList();
            if (!scrollUnitEnumValues.Any())
            {
                return;
            }

            // Values are matched by their ToString text, so the enum needs members literally named
            // Pixel and Item. If either is absent, the method returns without setting anything.
            var pixelScrollUnit = scrollUnitEnumValues.FirstOrDefault(scrollUnitEnum => scrollUnitEnum.ToString() == "Pixel");
            var itemScrollUnit = scrollUnitEnumValues.FirstOrDefault(scrollUnitEnum => scrollUnitEnum.ToString() == "Item");
            if (pixelScrollUnit == null || itemScrollUnit == null)
            {
                return;
            }

            accordion.SetValue(scrollUnitDependencyProperty, isPixelScrollUnit ? pixelScrollUnit : itemScrollUnit);
        }

        private static IEnumerable<DependencyProperty> GetAttachedProperties(Accordion accordion)
        {
            // PropertyFilterOptions.All makes TypeDescriptor return every property that applies to
            // this instance, attached ones included. Properties not backed by an attached
            // dependency property are skipped below.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(accordion, new Attribute[] { new PropertyFilterAttribute(PropertyFilterOptions.All) }))
            {
                DependencyPropertyDescriptor dependencyProperty = DependencyPropertyDescriptor.FromProperty(property);
                if (dependencyProperty != null && dependencyProperty.IsAttached)
                {
                    yield return dependencyProperty.DependencyProperty;
                }
            }
        }
    }
}
