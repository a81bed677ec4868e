/*
 * Fills a list with placeholder rows of random widths so the control has something to show while
 * real content loads. Applying the template replaces Items with a new observable collection
 * holding InitialItemCount rows. If GenerateItems is set, a background-priority timer then appends
 * one row every GenerateItemsInterval (default one second). The timer stops when the control
 * unloads or is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Shows a simple UI to bridge the gap until real content is loaded.
    /// </summary>
    public partial class ElementTreeGridPlaceholder : UserControl
    {
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int InitialItemCount
        {
            get => (int)GetValue(InitialItemCountProperty);
            set => SetValue(InitialItemCountProperty, value);
        }

        public bool GenerateItems
        {
            get => (bool)GetValue(GenerateItemsProperty);
            set => SetValue(GenerateItemsProperty, value);
        }

        public TimeSpan GenerateItemsInterval
        {
            get => (TimeSpan)GetValue(GenerateItemsIntervalProperty);
            set => SetValue(GenerateItemsIntervalProperty, value);
        }

        /// <summary>
        /// Holds the ObservableCollection&lt;PlaceholderItem&gt; created in
        /// GenerateInitialPlaceholderItems. The covariant IEnumerable&lt;object&gt; type lets that
        /// collection be assigned here.
        /// </summary>
        public IEnumerable<object> Items
        {
            get => (IEnumerable<object>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ElementTreeGridPlaceholder));

        public static readonly DependencyProperty InitialItemCountProperty =
            DependencyProperty.Register("InitialItemCount", typeof(int), typeof(ElementTreeGridPlaceholder), new PropertyMetadata(0));

        public static readonly DependencyProperty GenerateItemsProperty =
            DependencyProperty.Register("GenerateItems", typeof(bool), typeof(ElementTreeGridPlaceholder), new PropertyMetadata(true));

        public static readonly DependencyProperty GenerateItemsIntervalProperty =
            DependencyProperty.Register("GenerateItemsInterval", typeof(TimeSpan), typeof(ElementTreeGridPlaceholder),
                                        new PropertyMetadata(TimeSpan.FromSeconds(1.0)));

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(IEnumerable<object>), typeof(ElementTreeGridPlaceholder));

        public ElementTreeGridPlaceholder()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            GenerateInitialPlaceholderItems();

            if (GenerateItems)
            {
                StartDeferredItemGeneration();
            }
        }

        private void GenerateInitialPlaceholderItems()
        {
            // AddPlaceholderItem casts Items back to IList<PlaceholderItem>, so Items must still
            // hold this collection whenever a row is added.
            Items = new ObservableCollection<PlaceholderItem>();
            var random = new Random();
            // With the default count of 0 the list starts empty and only timer ticks add rows.
            for (var i = 0; i < InitialItemCount; i++)
            {
                AddPlaceholderItem(random);
            }
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so widths run from 60 to 159. For example, a draw
        /// of 97 gives a row with ContentWidth 97. Adding to the observable collection notifies
        /// bindings, so the shown list grows.
        /// </summary>
        private void AddPlaceholderItem(Random random)
        {
            ((IList<PlaceholderItem>)Items).Add(new PlaceholderItem
            {
                ContentWidth = random.Next(60, 160)
            });
        }

        private void StartDeferredItemGeneration()
        {
            var random = new Random();
            // The timer runs on the dispatcher of the thread calling OnApplyTemplate, so each tick
            // can add to Items directly. Background priority keeps ticks behind input and
            // rendering.
            var timer  = new DispatcherTimer(GenerateItemsInterval, DispatcherPriority.Background, (sender, args) => AddPlaceholderItem(random), Dispatcher.CurrentDispatcher);
            timer.Start();

            // Both handlers capture this timer, and either one stops it; no handler here starts it
            // again.
            Unloaded += (sender, args) => timer.Stop();
            IsVisibleChanged += (sender, args) =>
            {
                if (!((bool)args.NewValue))
                {
                    timer.Stop();
                }
            };
        }

        /// <summary>
        /// Exposes only ContentWidth, for ItemTemplate to bind to.
        /// </summary>
        private class PlaceholderItem
        {
            public double ContentWidth { get; set; }
        }
    }
}
