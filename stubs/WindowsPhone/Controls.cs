// Stand-in for Silverlight for Windows Phone 7.1's controls (System.Windows.Controls): only the
// controls, members and events HangzhouBus and its views use. Nothing is drawn; the host prints them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.Linq;
using WindowsPhone;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        /// <summary>
        /// Always returns true and moves no focus, whereas the real Control.Focus returns false
        /// when the control cannot take focus, such as when it is disabled or not visible.
        /// </summary>
        public bool Focus() { return true; }
    }

    public class ContentControl : Control
    {
        object content;
        public object Content
        {
            get { return content; }
            set { content = value; if (value is UIElement e) e.parent = this; }
        }

        internal override IEnumerable<UIElement> VisualChildren()
        {
            if (content is UIElement e) yield return e;
        }
    }

    public class UserControl : Control
    {
        UIElement content;
        public UIElement Content
        {
            get { return content; }
            set { content = value; if (value != null) value.parent = this; }
        }

        internal override IEnumerable<UIElement> VisualChildren()
        {
            if (content != null) yield return content;
        }
    }

    /// <summary>A panel's children: each added element gets the panel as parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, UIElement item) { item.parent = owner; base.InsertItem(index, item); }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        internal override IEnumerable<UIElement> VisualChildren() { return Children; }
    }

    public class StackPanel : Panel { }
    public class Grid : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public Brush Foreground { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        string text = "";
        public event TextChangedEventHandler TextChanged;
        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                if (value == text) return;
                text = value;
                if (TextChanged != null) TextChanged(this, new TextChangedEventArgs());
            }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() { if (Click != null) Click(this, new RoutedEventArgs()); }
    }

    public class Image : FrameworkElement
    {
        public object Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public double Value { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public bool IsIndeterminate { get; set; }
    }

    /// <summary>An item template: its markup, and the component whose handlers it uses.</summary>
    public class DataTemplate : DependencyObject
    {
        internal XElement Content;
        internal object Owner;
    }

    public class ItemCollection : Collection<object>
    {
        readonly ItemsControl owner;
        internal ItemCollection(ItemsControl owner) { this.owner = owner; }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); owner.Realize(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.Realize(); }
        protected override void ClearItems() { base.ClearItems(); owner.Realize(); }
        internal void Reset(IEnumerable items)
        {
            Items.Clear();
            if (items != null) foreach (var i in items) Items.Add(i);
            owner.Realize();
        }
    }

    public class ItemsControl : Control
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        internal readonly List<UIElement> Containers = new List<UIElement>();

        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; private set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            // The source is copied into Items once and never watched, so later changes to a
            // collection that raises CollectionChanged do not show here, unlike the real
            // ItemsControl; Items also stays writable, where the real one throws on changes while
            // ItemsSource is set.
            set { itemsSource = value; Items.Reset(value); OnItemsReset(); }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; Realize(); }
        }

        internal virtual void OnItemsReset() { }

        /// <summary>One container per item: the item itself when it is an element, else the
        /// template built on it, else a text block with its text.</summary>
        internal virtual void Realize()
        {
            Containers.Clear();
            foreach (var item in Items)
            {
                UIElement c = item as UIElement
                    ?? (itemTemplate != null && itemTemplate.Content != null
                        ? XamlLoader.Build(itemTemplate, item)
                        : new TextBlock { Text = item == null ? "" : item.ToString() });
                c.parent = this;
                Containers.Add(c);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren() { return Containers; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Selector { }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        int selectedIndex = -1;
        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= Items.Count) throw new ArgumentOutOfRangeException("SelectedIndex");
                if (value == selectedIndex) return;
                var removed = SelectedItems;
                selectedIndex = value;
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs(removed, SelectedItems));
            }
        }

        public object SelectedItem { get { return selectedIndex < 0 ? null : Items[selectedIndex]; } }
        public object SelectedValue { get { return SelectedItem; } }
        public IList SelectedItems { get { return selectedIndex < 0 ? new List<object>() : new List<object> { SelectedItem }; } }

        /// <summary>A new items source clears the selection, and that is a change too.</summary>
        internal override void OnItemsReset()
        {
            if (selectedIndex < 0) return;
            selectedIndex = -1;
            if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs(new List<object>(), new List<object>()));
        }
    }
}
