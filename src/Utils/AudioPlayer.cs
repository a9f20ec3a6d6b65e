/*
 * Builds a compact audio player strip in code: a play/pause button on the right and, on the left,
 * the current and total time above a seek slider. Each control gets its text, command, range and
 * position through bindings by property name, so the view model has to reach the tree as
 * BindingContext of the view returned by getView, because nothing here assigns it. The reference
 * passed to SetViewModel is used separately, only when a slider drag ends, to seek to the slider's
 * value. The whole strip hides itself while the bound HasAudio is false.
 */
using Newtonsoft.Json;
using DalriVik.Helper;
using DalriVik.Models;
using DalriVik.ViewModels;
using DalriVik.Views;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    public class AudioPlayer
    {

        public StackLayout stack;
        private string type;

        private BasePage page;
        public Frame f;
        private Slider audioSlider;
        private Button playButton;


        private AudioPlayerViewModel viewModel;
        private Grid audioPlayerGrid;

        public AudioPlayer()
        {
            // Root of the strip, 12% of screen height tall (an 800-unit screen gives 96); its
            // single star row lets centerGrid fill that whole height.
            audioPlayerGrid = new Grid
            {
                HeightRequest = App.ScreenHeight*0.12,
                Margin=new Thickness(0,0),
                RowSpacing=0,
                RowDefinitions =
                {
                    new RowDefinition{Height= new GridLength(1,GridUnitType.Star) }
                },
                BackgroundColor = (Color)Application.Current.Resources["BackgroundColor"]
            };
            
            // Star widths split the row 85/15: the left column holds the times and slider, the
            // right column the play/pause button.
            Grid centerGrid = new Grid
            {
                RowSpacing=0,
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(0.85, GridUnitType.Star)  },
                    new ColumnDefinition{ Width = new GridLength(0.15, GridUnitType.Star)  }
                }
            };

            StackLayout playbuttonStack = new StackLayout
            {
                HorizontalOptions= LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };



            //play / pause button
            playButton = new Button
            {

                TextColor = (Color)Application.Current.Resources["AudioPlayerBackground"],
                 BorderWidth=10,
                BorderColor = (Color)Application.Current.Resources["AudioPlayerButtonBackground"],
                BackgroundColor = (Color)Application.Current.Resources["AudioPlayerButtonBackground"],
                Text="\uF04B",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = Helper.Helper.FindResource("FontAwesomeSolid")
            };
            // The button is square and sized from screen height, so an 800-unit screen gives 40 by
            // 40 whatever the width.
            playButton.WidthRequest = App.ScreenHeight * 0.05;
            playButton.HeightRequest = App.ScreenHeight * 0.05;
           
            playButton.CornerRadius = 5;
            // The bound AudioIcon supplies the glyph for the current state and the bound
            // playPauseAudio command runs on tap, so the view model owns both the play state and
            // its icon.
            playButton.SetBinding(Button.TextProperty, new Binding("AudioIcon"));
            playButton.SetBinding(Button.CommandProperty, new Binding("playPauseAudio"));
            playButton.FontSize = App.ScreenWidth * 0.03;

            //add to stack
            playbuttonStack.Children.Add(playButton);


            var tapBtnPlay = new TapGestureRecognizer();
            tapBtnPlay.Tapped += (s, e) =>
           {
               viewModel.PerformPlayAudio();
           };

            var tapBtnStop = new TapGestureRecognizer();
            tapBtnStop.Tapped += (s, e) =>
            {
                viewModel.PerformStopAudio();
            };

            // Row 0 takes 30% and holds the time labels; row 1 takes 70% and holds the slider.
            Grid secondColumnGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(0.3, GridUnitType.Star)  },
                    new RowDefinition{ Height = new GridLength(0.7, GridUnitType.Star) }

                }
            };

            Label lblCurrentTime = new Label
            {
                TextColor = Color.White,
                FontFamily = "RobotoBold",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin=new Thickness(10,0,0,0)
            };
            lblCurrentTime.Text = "0.00";
            lblCurrentTime.SetBinding(Label.TextProperty, new Binding("CurrentTimeString"));
            lblCurrentTime.FontSize = App.ScreenWidth * 0.025;
            Label lblFinalTime = new Label
            {
                TextColor = Color.White,
                FontFamily = "RobotoBold",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 10, 0)
            };
            lblFinalTime.SetBinding(Label.TextProperty, new Binding("DurationString"));
            lblFinalTime.FontSize = App.ScreenWidth * 0.025;



            audioSlider = new Slider()
            {
                VerticalOptions = LayoutOptions.Start,
                ThumbColor = (Color)Application.Current.Resources["AudioPlayerButtonBackground"]
            };

            // Maximum follows the bound Duration and Value follows CurrentTime, so the thumb
            // tracks playback in the view model's time units and any value the user picks stays
            // between 0 and Duration.
            audioSlider.SetBinding(Slider.MaximumProperty, new Binding("Duration"));
            audioSlider.SetBinding(Slider.ValueProperty, new Binding("CurrentTime"));

            // Seeking waits for DragCompleted because ValueChanged would also fire on every bound
            // CurrentTime update, not only on user input.
            audioSlider.DragCompleted += (s, e) =>
            {
                MoveAudio();
            };

            // Local layout for the two time labels, start- and end-aligned on one line; the public
            // stack field is a different variable and this constructor leaves it unassigned.
            StackLayout stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        lblCurrentTime,lblFinalTime
                    }
            };

            secondColumnGrid.Children.Add(stack, 0, 0); //x position, y position
            secondColumnGrid.Children.Add(audioSlider, 0, 1);

            // The button goes in the narrow column 1, and the times-and-slider grid goes in column
            // 0.
            centerGrid.Children.Add(playbuttonStack, 1, 0);
            centerGrid.Children.Add(secondColumnGrid, 0, 0);

            audioPlayerGrid.Children.Add(centerGrid);


                    


            audioPlayerGrid.SetBinding(Grid.IsVisibleProperty, new Binding("HasAudio"));

        }


        /// <summary>
        /// Stores the reference that MoveAudio calls; it does not set BindingContext, so the
        /// bindings still need the view model supplied through the view's context.
        /// </summary>
        public void SetViewModel(AudioPlayerViewModel viewM)
        {
            viewModel = viewM;
        }

        public View getView()
        {
            return audioPlayerGrid;
        }



     
        /// <summary>
        /// Passes the slider value, bounded by the bound Duration, to ChangeAudioPosition; a
        /// NullReferenceException results if SetViewModel was never called.
        /// </summary>
        private void MoveAudio()
        {
            viewModel.ChangeAudioPosition(audioSlider.Value);
        }



    }

}
