// Stand-in for a phone's renderers, as text: it tracks the visible page (sending appearing and
// disappearing, and enabling it as a renderer does) and lists what that page shows.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using ZXing.Net.Mobile.Forms;
using Map = Xamarin.Forms.GoogleMaps.Map;
using PanCardView;

namespace DalriVik.Host
{
    // One thing on the screen: the element, the text it shows (for touch) and its printed line.
    public record Shown(Element Element, string Text, string Line, bool InMenu);

    public class Screen
    {
        static readonly Dictionary<char, string> glyphs = new Dictionary<char, string>
        {
            ['\uF04B'] = "play", ['\uF04C'] = "pause", ['\uF054'] = "chevron-right", ['\uF053'] = "chevron-left",
            ['\uF1E0'] = "share-alt", ['\uF05A'] = "info-circle", ['\uF124'] = "location-arrow", ['\uF3C5'] = "map-marker-alt"
        };

        Page shown;

        public Page Visible { get; private set; }

        // The pages from the root down to the one on top: modal, flyout detail, navigation top.
        public static List<Page> Chain()
        {
            var chain = new List<Page>();
            var modals = Application.Current.MainPage.Navigation.ModalStack;
            Page page = modals.Count > 0 ? modals[modals.Count - 1] : Application.Current.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = page is MasterDetailPage flyout ? flyout.Detail : page is NavigationPage navigation ? navigation.CurrentPage : null;
            }
            return chain;
        }

        public void Update()
        {
            if (Application.Current?.MainPage == null)
                return;
            var chain = Chain();
            foreach (var page in chain)
                page.IsPlatformEnabled = true;
            Visible = chain[chain.Count - 1];
            if (Visible == shown)
                return;
            var previous = shown;
            shown = Visible;
            previous?.SendDisappearing();
            Visible.SendAppearing();
        }

        public List<Shown> Items()
        {
            var items = new List<Shown>();
            foreach (var item in Visible.ToolbarItems)
                items.Add(new Shown(item, item.Text ?? item.Name, null, false));
            walk(Visible, items, "", false);
            var flyout = Chain().OfType<MasterDetailPage>().LastOrDefault();
            if (flyout != null)
                walk(flyout.Master, items, "", true);
            return items;
        }

        public string Show()
        {
            var text = new StringBuilder("== " + Visible.Title + " ==\n");
            var items = Items();
            if (Visible.ToolbarItems.Count > 0)
                text.Append("toolbar: " + string.Join(" | ", Visible.ToolbarItems.Select(i => i.Text ?? i.Name)) + "\n");
            var menu = items.Where(i => i.InMenu && i.Element is Label && i.Line.StartsWith(" ")).Select(i => i.Text).ToList();
            if (menu.Count > 0)
                text.Append("menu: " + string.Join(" | ", menu) + "\n");
            foreach (var item in items.Where(i => !i.InMenu && i.Line != null))
                text.Append(item.Line + "\n");
            return text.ToString();
        }

        static string Display(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            text = string.Concat(text.Select(c => glyphs.TryGetValue(c, out var name) ? name : c.ToString()));
            return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", " ")).Trim();
        }

        static string source(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            _ => null
        };

        void walk(Element element, List<Shown> items, string indent, bool inMenu)
        {
            if (element == null || element is VisualElement visual && (!visual.IsVisible || visual.Opacity == 0))
                return;
            void add(string text, string line) => items.Add(new Shown(element, text, indent + line, inMenu));
            switch (element)
            {
                case Label label:
                    var text = Display(label.Text ?? label.FormattedText?.ToString());
                    if (!string.IsNullOrEmpty(text))
                        add(text, text);
                    return;
                case Button button:
                    add(Display(button.Text), "[" + Display(button.Text) + "]");
                    return;
                case ImageButton imageButton:
                    add(source(imageButton.Source), "[" + source(imageButton.Source) + "]");
                    return;
                case Image image:
                    add(source(image.Source), "(image " + source(image.Source) + ")");
                    return;
                case SearchBar search:
                    add(search.Text, "search: " + search.Text + " (" + search.Placeholder + ")");
                    return;
                case Entry entry:
                    add(entry.Text, "entry: " + entry.Text + " (" + entry.Placeholder + ")");
                    return;
                case Picker picker:
                    add(picker.Title, "picker " + picker.Title + ": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "-") + " of " + string.Join(", ", picker.Items));
                    return;
                case DatePicker date:
                    add(null, "date: " + date.Date.ToString("yyyy-MM-dd") + " (from " + date.MinimumDate.ToString("yyyy-MM-dd") + ")");
                    return;
                case Slider slider:
                    add(null, FormattableString.Invariant($"slider: {slider.Value} of {slider.Maximum}"));
                    return;
                case WebView web:
                    add(null, "web: " + (web.Source is UrlWebViewSource url ? url.Url : "html page"));
                    return;
                case ZXingScannerView scanner:
                    add(null, "camera: " + (scanner.IsScanning && scanner.IsAnalyzing ? "scanning" : "paused"));
                    return;
                case Map map:
                    add("map", "map: " + map.Pins.Count + " pins" + (map.VisibleRegion == null ? "" : FormattableString.Invariant($" around {map.VisibleRegion.Center.Latitude:0.####};{map.VisibleRegion.Center.Longitude:0.####} spanning {map.VisibleRegion.LatitudeDegrees:0.####};{map.VisibleRegion.LongitudeDegrees:0.####}")));
                    int n = 0;
                    foreach (var pin in map.Pins)
                    {
                        var icon = new List<Shown>();
                        if (pin.Icon?.View != null)
                            walk(pin.Icon.View, icon, "", inMenu);
                        add(null, FormattableString.Invariant($"pin {++n}: {pin.Label} at {pin.Position.Latitude};{pin.Position.Longitude}")
                            + string.Concat(icon.Where(i => i.Element is Label).Select(i => " [" + i.Text + "]")));
                    }
                    return;
                case ListView list:
                    walk(list.Header as Element, items, indent, inMenu);
                    // Every cell of the list is listed, including those a platform list would not
                    // realize because they are off screen.
                    foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                    {
                        items.Add(new Shown(cell, null, indent + "-", inMenu));
                        walk((cell as ViewCell)?.View, items, indent + "  ", inMenu);
                    }
                    return;
                case CarouselView carousel:
                    var all = carousel.ItemsSource?.Cast<object>().ToList();
                    if (all != null && carousel.Position >= 0 && carousel.Position < all.Count && carousel.ItemTemplate != null)
                    {
                        items.Add(new Shown(carousel, null, null, inMenu));
                        // Only the item at Position is listed, through a view built anew from the
                        // template at each listing that never becomes a child of the carousel,
                        // whereas a platform renderer hosts its item views inside the carousel.
                        var view = (View)carousel.ItemTemplate.CreateContent();
                        view.BindingContext = all[carousel.Position];
                        walk(view, items, indent, inMenu);
                    }
                    return;
                case CardsView cards when cards.ItemsSource?.Count > 0:
                    items.Add(new Shown(cards, null, null, inMenu));
                    break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                walk(child, items, indent, inMenu);
        }
    }
}
