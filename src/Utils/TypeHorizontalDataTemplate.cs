/*
 * Horizontal filter chips for attraction types, plus the tap logic that turns them into a map
 * filter. Each chip is a round frame colored by its type's color, with an inner dot that shows
 * while the type is selected. A tap updates App.selectedAttractionType, the shared
 * App.attractionTypes list and the type flags on App.pois, then reloads map pins through the view
 * model when it allows. The entry with id -1 acts as select-all, and the code reads the first
 * entry of App.attractionTypes as that all-state.
 */
using System;
using System.Linq;
using DalriVik.Models;
using DalriVik.ViewModels;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class TypeHorizontalDataTemplate
    {
        public DataTemplate template;
        private PoiEventViewModel poiEventViewModel;
        public TypeHorizontalDataTemplate(PoiEventViewModel poiEventViewModel)
        {
            this.poiEventViewModel = poiEventViewModel;
            template = new DataTemplate(() =>
            {

                Label lblTypeName = new Label
                {
                    TextColor = (Color)Application.Current.Resources["DarkText"],
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                lblTypeName.SetBinding(Label.TextProperty, "name");

                Frame frameMainBoxView = new Frame
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 25,
                    WidthRequest = 25,
                    CornerRadius = 29,
                    HasShadow = false

                };

                // BoxView.BackgroundColorProperty is the inherited VisualElement property, so this
                // binds the frame's background to the type's color.
                frameMainBoxView.SetBinding(BoxView.BackgroundColorProperty, "color");


                BoxView boxview = new BoxView
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    CornerRadius = 10,
                    Color = (Color)Application.Current.Resources["LightGrayBackground"]
                };

                // The grey inner dot shows only while the type is selected; otherwise the chip is
                // a solid colored circle.
                boxview.SetBinding(BoxView.IsVisibleProperty, "IsSelected");

                frameMainBoxView.Content = boxview;

                StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(8, 5, 5, 8)
                };
                stackLayout.Children.Add(frameMainBoxView);
                stackLayout.Children.Add(lblTypeName);

                // FRAME GESTURE RECOGNIZER ACTION
                TapGestureRecognizer tapGestureRecognizerType = new TapGestureRecognizer();
                tapGestureRecognizerType.Tapped += TapGestureRecognizerType_Tapped;
                // The tap is attached to the frame, so the handler's sender is the frame and its
                // BindingContext is that chip's AttractionType.
                frameMainBoxView.GestureRecognizers.Add(tapGestureRecognizerType);



                return stackLayout;
            });
        }

        /// <summary>
        /// Checks four cases in order: the select-all chip; a specific type tapped while all are
        /// on; an unselected type tapped while all are off; and, in every other case, a selected
        /// type being turned off.
        /// </summary>
        private void TapGestureRecognizerType_Tapped(object sender, EventArgs e)
        {
            Frame typeFrame = (Frame)sender;
            AttractionType attractionType = (AttractionType)typeFrame.BindingContext;
            App.selectedAttractionType = attractionType;

            // VALUT PRIMA SELEZIONE (ATTRACTION-TYPE)
            if (attractionType.id == -1)
            {
                // Select-all sets every chip and every poi type flag back to selected.
                App.attractionTypes.ForEach(a =>
                {
                    a.IsSelected = true;
                    a.SetColors(true);
                });
                App.pois.ForEach(p => p.type.IsSelected = true);
            }
            else if (attractionType.id != -1 && App.attractionTypes[0].IsSelected)
            {

                // Leaving the all-state clears everything, then switches on only the tapped type
                // and its pois. For example, with all on, tapping type 3 leaves only type 3
                // selected.
                App.pois.ForEach(p => p.type.IsSelected = false);

                App.attractionTypes.ForEach(a =>
                {
                    a.IsSelected = false;
                    a.SetColors(false);
                });
                App.pois.Where(p => p.type.id == attractionType.id).ToList().ForEach(p => p.type.IsSelected = true);
                AttractionType currentType = App.attractionTypes.FirstOrDefault(a => a.id == attractionType.id);
                if (currentType != null)
                {
                    currentType.IsSelected = true;
                    currentType.SetColors(true);
                }
            }
            else if (attractionType.id != -1 && !App.attractionTypes[0].IsSelected && !attractionType.IsSelected)
            {
                // All is off and this type is off, so it is added to the current selection without
                // touching the others.
                App.pois.Where(p => p.type.id == attractionType.id).ToList().ForEach(p => p.type.IsSelected = true);
                AttractionType currentType = App.attractionTypes.FirstOrDefault(a => a.id == attractionType.id);
                if (currentType != null)
                {
                    currentType.IsSelected = true;
                    currentType.SetColors(true);
                }
            }
            else
            {
                // A selected type tapped while all is off is switched off along with its pois. The
                // select-all chip is not turned back on, even when nothing stays selected.
                attractionType.setSelected(false);
                App.pois.Where(p => p.type.id == attractionType.id).ToList().ForEach(p => p.type.IsSelected = false);
                AttractionType currentType = App.attractionTypes.FirstOrDefault(a => a.id == attractionType.id);
                if (currentType != null)
                {
                    currentType.IsSelected = false;
                    currentType.SetColors(false);
                }
            }

            // Pins are redrawn only when the view model's isActiveLoadPin is set; otherwise the
            // flags change without a map refresh.
            if (poiEventViewModel.isActiveLoadPin)
            {
                poiEventViewModel.loadPinInMap();
            }
        }
    }
}
