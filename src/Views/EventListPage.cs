/*
 * Builds a page that lists events from a PoiEventViewModel, with a search bar and a filter button
 * in a header above the list. The list items and an empty-state message bind to the view model's
 * Events and EmptyVisibility properties. These bindings take effect once BindingContext is set at
 * the end of the constructor. Typing in the search bar passes the text to the view model's
 * getSearchResults. The filter button opens a modal FilterBasePage that shares the same view
 * model, so searching and filtering work on one state.
 */
using System;
using DalriVik.ViewModels;
using DalriVik.Utils;

using Xamarin.Forms;


namespace DalriVik.Views
{
	public class EventListPage : BasePage
	{
		AbsoluteLayout mainAbsoluteLayout;
		ListView eventListView;
		SearchBar searchEntry;
		PoiEventViewModel viewModel;
		PoiEventViewModel poiEventViewModel;
		/// <summary>
		/// A caller can pass a view model to reuse existing state; otherwise a new one is created
		/// for this page with the "event" kind.
		/// </summary>
		public EventListPage(PoiEventViewModel poiEventViewModel = null)
		{
			Title = AppResources.EVENTS;
			// Row height is 12% of screen height plus 15; for example, a height of 800 gives 96 +
			// 15 = 111.
			eventListView = new ListView
			{
				SeparatorVisibility = SeparatorVisibility.None,
				BackgroundColor = Color.Transparent,
				RowHeight = (int)(App.ScreenHeight * .12) + 15
			};
			// Must run after eventListView is created, since the header is attached to it.
			setHeader();
			mainAbsoluteLayout = new AbsoluteLayout();
			mainAbsoluteLayout.BackgroundColor = (Color)Application.Current.Resources["LightGrayBackground"];
			AbsoluteLayout.SetLayoutBounds(eventListView, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(eventListView, AbsoluteLayoutFlags.All);
			var emptyMessageView = new EmptyMessageView("no_event.png", AppResources.NO_EVENT);
			emptyMessageView.SetBinding(EmptyMessageView.IsVisibleProperty, "EmptyVisibility");
			AbsoluteLayout.SetLayoutBounds(emptyMessageView, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(emptyMessageView, AbsoluteLayoutFlags.All);
			mainAbsoluteLayout.Children.Add(emptyMessageView);
			// The list is added after the empty message, so it is drawn on top of it; both fill
			// the whole layout.
			mainAbsoluteLayout.Children.Add(eventListView);
			eventListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Events");
			eventListView.ItemTemplate = new ItemListDataTemplate("event",this).template;
			mainLayout = mainAbsoluteLayout;
			setPageContent();

			if (poiEventViewModel != null)
			{
				this.poiEventViewModel = poiEventViewModel;
			}
			else
			{
				this.poiEventViewModel = new PoiEventViewModel(this, "event");
			}

			viewModel = this.poiEventViewModel;

			// This is set last, so the bindings made above resolve against the chosen view model.
			BindingContext = viewModel;
		}

		void setHeader()
		{

			Grid layoutHeader = new Grid();
			// The header row is 8% of screen height, and the columns split the width 80/20; for
			// example, a width of 400 gives 320 and 80.
			layoutHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(App.ScreenHeight*.08, GridUnitType.Absolute) });
			layoutHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(App.ScreenWidth * .8, GridUnitType.Absolute) });
			layoutHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(App.ScreenWidth*.2, GridUnitType.Absolute) });

			ImageButton imgSearch = new ImageButton
			{
				Source = "search.png",
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start
			};
			imgSearch.Clicked += ImgSearch_Clicked;
			ImageButton imgFilter = new ImageButton
			{
				Source = "filter_icon.png",
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.End,
				Padding = new Thickness(10, 10, 20, 10)
			};
			imgFilter.Clicked += ImgFilter_Clicked;

			searchEntry = new SearchBar
			{
				Placeholder = "Cerca...",
				IsVisible = true,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Start
			};
			searchEntry.TextChanged += SearchEntry_TextChanged;

			var absolute = new AbsoluteLayout();
			AbsoluteLayout.SetLayoutBounds(searchEntry, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(searchEntry, AbsoluteLayoutFlags.All);
			absolute.Children.Add(searchEntry);

			// The search bar fills column 0 through its AbsoluteLayout wrapper, and the filter
			// icon sits in column 1.
			layoutHeader.Children.Add(absolute, 0, 0);
			layoutHeader.Children.Add(imgFilter, 1, 0);

			eventListView.Header = layoutHeader;
		}

		async void ImgFilter_Clicked(object sender, EventArgs e)
		{
			// The page's own view model is passed, so filter choices change the list shown here.
			await Navigation.PushModalAsync(new FilterBasePage("event", poiEventViewModel));
		}

		void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			var search = (SearchBar)sender;
			// Every text change, including clearing the text, triggers a new search.
			viewModel.getSearchResults(search.Text);
		}

		void ImgSearch_Clicked(object sender, EventArgs e)
		{
		}
	}
}
