/*
 * Builds the list cell for one audio track. The cell shows the track name, a seek slider with
 * elapsed and total times, and a play/pause image button. Each cell binds to one Structure item
 * and relies on its name, PositionTrack, Maximum, Duration and IconPlayPause properties. On a
 * click, the handler clears IsPlaying on every other structure in the view model, then asks the
 * chosen one to play.
 */
using System;
using System.Linq;
using DalriVik.Models;
using DalriVik.ViewModels;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class SungPathItemTemplate
    {
        public DataTemplate template;
        private SungPathViewModel viewModel;

        private bool playing = false;

        public SungPathItemTemplate(SungPathViewModel viewModel)
        {
            this.viewModel = viewModel;
            // The factory runs once per created cell. Each cell gets its own controls, but all
            // cells share this instance's click handler and view model.
            template = new DataTemplate(() =>
            {
                Frame parentFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    CornerRadius = 8,
                    Margin = new Thickness(4),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White
                };

                Grid grid = new Grid
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10),
                    Margin = new Thickness(5)
                };
                // Star widths of 0.8 and 0.2 split the row 4:1, with the text and slider on the
                // left and the button on the right.
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.8, GridUnitType.Star)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.2, GridUnitType.Star)
                });

                StackLayout stackLayoutData = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                StackLayout stackLayoutTrack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Label labelTrackName = new Label
                {
                    FontFamily = "RobotoBold",
                    FontSize = 15
                };
                labelTrackName.SetBinding(Label.TextProperty, "name");

                Slider sliderTrackDuration = new Slider
                {
                    Minimum = 0,
                    ThumbColor = (Color)Application.Current.Resources["Primary"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MinimumTrackColor = (Color)Application.Current.Resources["Primary"],
                    MaximumTrackColor = (Color)Application.Current.Resources["DarkGray"]
                };
                // Value follows PositionTrack.TotalSeconds, and Maximum is bound separately, so
                // both must be in seconds for the thumb to sit correctly. For example, 90 out of
                // 180 puts it halfway.
                sliderTrackDuration.SetBinding(Slider.ValueProperty, new Binding("PositionTrack.TotalSeconds"));
                sliderTrackDuration.SetBinding(Slider.MaximumProperty, new Binding("Maximum"));


                Grid gridChildren = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                Label labelMaxDuration = new Label
                {
                    FontFamily = "Roboto",
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.End
                };
                // The escaped colon lets a TimeSpan format as minutes:seconds. For example, 3
                // minutes 5 seconds shows as 03:05, and any hours are left out.
                labelMaxDuration.SetBinding(Label.TextProperty, new Binding("Duration", stringFormat: "{0:mm\\:ss}"));

                Label labelPositionDuration = new Label
                {
                    FontFamily = "Roboto",
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.Start,
                };
                labelPositionDuration.SetBinding(Label.TextProperty, new Binding("PositionTrack", stringFormat: "{0:mm\\:ss}"));

                // Both labels share the single cell of this grid. Start and End alignment place
                // elapsed time on the left and total time on the right.
                gridChildren.Children.Add(labelPositionDuration);
                gridChildren.Children.Add(labelMaxDuration);

                stackLayoutTrack.Children.Add(sliderTrackDuration);
                stackLayoutTrack.Children.Add(gridChildren);

                stackLayoutData.Children.Add(labelTrackName);
                stackLayoutData.Children.Add(stackLayoutTrack);

                ImageButton btnTrackControl = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                btnTrackControl.SetBinding(ImageButton.SourceProperty, "IconPlayPause");
                // Binding "." hands the cell's whole data item to the button, and the click
                // handler reads it back as a Structure.
                btnTrackControl.SetBinding(ImageButton.CommandParameterProperty, ".");
                btnTrackControl.Clicked += BtnTrackControl_Clicked;


                grid.Children.Add(stackLayoutData, 0, 0);
                grid.Children.Add(btnTrackControl, 1, 0);


                parentFrame.Content = grid;


                return new ViewCell { View = parentFrame };
            });
        }

        /// <summary>
        /// The cast assumes the button's command parameter is a Structure taken from the bound
        /// list.
        /// </summary>
        private void BtnTrackControl_Clicked(object sender, EventArgs e)
        {
            var imgBtn = (ImageButton)sender;
            Structure structure = (Structure)imgBtn.CommandParameter;

            // Matches by id and sets IsPlaying to false on every other structure first, so their
            // buttons switch back before the selected track plays.
            viewModel.Structures.Where(a => a.id != structure.id).ToList().ForEach(a => a.IsPlaying = false);

            // Looks up the view model's own instance with the same id and calls PlayAudio on it,
            // rather than using the parameter object directly.
            viewModel.Structures.FirstOrDefault(s => s.id == structure.id).PlayAudio();


        }
    }
}
