// Stand-in for a phone's touch screen: a tap reaches a view as a renderer passes it on.
using Xamarin.Forms;

namespace DalriVik.Host
{
    public static class Touch
    {
        static bool tappable(Element element) => element is Button || element is ImageButton || element is ToolbarItem
            || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static IEnumerable<Element> descendants(Element element) => ((IElementController)element).LogicalChildren
            .Where(child => !(child is VisualElement visual) || visual.IsVisible)
            .SelectMany(child => new[] { child }.Concat(descendants(child)));

        static bool enabled(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement visual && !visual.IsEnabled)
                    return false;
            return true;
        }

        static void deliver(Element element)
        {
            if (!enabled(element))
            {
                Console.WriteLine("(disabled)");
                return;
            }
            switch (element)
            {
                case Button button: button.SendClicked(); break;
                case ImageButton imageButton: imageButton.SendClicked(); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case View view:
                    foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        recognizer.SendTapped(view);
                    break;
            }
        }

        // The view itself or the nearest ancestor that takes taps gets it; an input-transparent view
        // lets it through to the one beneath it in the same cell; a list row takes the rest, unless
        // the row holds a single control, which a finger on the row's text would reach.
        public static void Tap(Element target)
        {
            if (target is Xamarin.Forms.GoogleMaps.Map map)
            {
                map.SendMapClicked(map.VisibleRegion?.Center ?? default);
                return;
            }
            if (target is View view && view.InputTransparent && view.Parent is Layout<View> layout)
                target = layout.Children.TakeWhile(child => child != view).Reverse()
                    .FirstOrDefault(child => Grid.GetRow(child) == Grid.GetRow(view) && Grid.GetColumn(child) == Grid.GetColumn(view) && tappable(child)) ?? target;
            for (var element = target; element != null; element = element.Parent)
            {
                if (tappable(element))
                {
                    deliver(element);
                    return;
                }
                if (element is Cell cell && cell.Parent is ListView list)
                {
                    list.NotifyRowTapped(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
                    return;
                }
                if (element != target && element is View)
                {
                    var controls = descendants(element).Where(tappable).ToList();
                    if (controls.Count == 1)
                    {
                        deliver(controls[0]);
                        return;
                    }
                }
            }
            Console.WriteLine("(nothing happens)");
        }
    }
}
