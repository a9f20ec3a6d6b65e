/*
 * Builds a card for one list item: a square thumbnail on the left, two stacked text lines in the
 * middle, and a square arrow button on the right that opens a detail page. The type string given
 * at construction decides which bound property fills the upper text line and, on click, which
 * model class the item is cast to and which page is pushed onto the owning page's navigation
 * stack. All content comes from bindings against the card's BindingContext, which the caller
 * supplies, so the bound paths and the cast must match the real item type. While navigation runs,
 * the page's loading box is shown.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using DalriVik.Helper;
using DalriVik.Models;
using DalriVik.Views;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace DalriVik.Utils
{
    public class FocusPoi
    {
        public StackLayout stack;
        private string type;

        private BasePage page;

        public Frame f;

       
        

        /// <summary>
        /// type must be non-null, because every branch calls type.Equals on it; the recognized
        /// values are "structure", "event", "poi", "occurrence" and "sungpath", and matching is
        /// case-sensitive.
        /// </summary>
        public FocusPoi(BasePage page, string type)
        {
            // Root layout returned by getStack; the constructor adds exactly one card frame to it.
            stack = new StackLayout
            {
                Padding = new Thickness(10)
            };
            this.type = type;
            this.page = page;

            Frame focusWindowFrame = new Frame
            {
                VerticalOptions=LayoutOptions.FillAndExpand,
                HasShadow=true,
                CornerRadius=8,
                Padding = new Thickness(0, 0),
                BackgroundColor=(Color)Application.Current.Resources["White"]
            };

            // One fixed-height row of 12% of screen height, with the outer columns set to the same
            // absolute width so that the thumbnail and button cells are square (an 800-unit screen
            // gives 96 by 96 cells); the middle column is the only star column, so it takes all
            // remaining width whatever its 0.7 factor.
            Grid focusWindowGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition{ Height= new GridLength(App.ScreenHeight*0.12, GridUnitType.Absolute)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(App.ScreenHeight * 0.12, GridUnitType.Absolute)  },
                    new ColumnDefinition{ Width = new GridLength(0.7, GridUnitType.Star)  },
                    new ColumnDefinition{ Width = new GridLength(App.ScreenHeight * 0.12, GridUnitType.Absolute)  }
                }
            };
           

            // Rows split 20/80: the short upper row holds the organization, date or extra line,
            // and the taller lower row holds the title of up to three lines.
            Grid informationGrid = new Grid
            {
                
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(0.2, GridUnitType.Star)  },
                    new RowDefinition{ Height = new GridLength(0.8, GridUnitType.Star)}
                },
                RowSpacing=0,
                Padding=new Thickness (5, 10,5,10)
            };

            Forms9Patch.Label titleLabel = new Forms9Patch.Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                Lines=3,
                FontAttributes=FontAttributes.Bold,
                FontSize=15,
                FontFamily="RobotoMedium",

                
                
            };
            
            titleLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["LightGray"], (Color)Application.Current.Resources["LightGray"]);


            Forms9Patch.Label organizationLabel = new Forms9Patch.Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontSize=13,
                FontFamily="RobotoLight",

               
            };
            organizationLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["LightGray"], (Color)Application.Current.Resources["LightGray"]);


            Forms9Patch.Label dateTimeLabel = new Forms9Patch.Label
            {
                HeightRequest= App.ScreenHeight * 0.065,
                WidthRequest= App.ScreenWidth * 0.5,
                VerticalTextAlignment = TextAlignment.Start,
                MaxLines=1,
                LineBreakMode=LineBreakMode.TailTruncation,
                AutoFit=Forms9Patch.AutoFit.Width,
                FontSize=13,
                FontFamily = "RobotoLight",


            };
            dateTimeLabel.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["LightGray"], (Color)Application.Current.Resources["LightGray"]);



            //titolo e luogo evento
            informationGrid.Children.Add(organizationLabel, 0, 0);
            informationGrid.Children.Add(titleLabel, 0,1);

            //FrameImage
            
            Frame frame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                CornerRadius = 8,
                Padding = new Thickness(0, 0),
                IsClippedToBounds = true
            };


            StackLayout iconStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
           

            Image image = new Image
            {
                Aspect=Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand 
            };
            frame.Content = image;

           
            // These values replace the initializer's corner radius: the thumbnail becomes 8.5% of
            // screen height square with a radius of 1%, so on an 800-unit screen it is 68 by 68
            // with radius 8 and fits inside the 96-unit cell.
            frame.CornerRadius = (float)(App.ScreenHeight*0.01);
            frame.HeightRequest = App.ScreenHeight * 0.085;
            frame.WidthRequest = App.ScreenHeight * 0.085;
            iconStack.Children.Add(frame);




            Button btnopenDetails = new Button {
                BackgroundColor= (Color)Application.Current.Resources["BackgroundColor"],
                VerticalOptions=LayoutOptions.Center,
                HorizontalOptions=LayoutOptions.Center,
                Text="\uF054",
                FontFamily = Helper.Helper.FindResource("FontAwesomeSolid"),
                FontSize=App.ScreenHeight*0.05,

                TextColor = (Color)Application.Current.Resources["AudioPlayerBackground"]
            };

            Frame roundButton = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                CornerRadius = 8,
                Padding = new Thickness(0, 0),
                IsClippedToBounds = true
            };
            btnopenDetails.HeightRequest = App.ScreenHeight * 0.085;
            btnopenDetails.WidthRequest = App.ScreenHeight * 0.085;
            // Button.CornerRadius is an int, so the cast truncates: an 800-unit screen gives 8,
            // and a 750-unit screen gives 7.5, which becomes 7.
            btnopenDetails.CornerRadius = (int)(App.ScreenHeight * 0.01);
            
            StackLayout btnopenDetailsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            btnopenDetailsStack.Children.Add(btnopenDetails);

            // Binding to "." puts the whole BindingContext item into CommandParameter, which is
            // how the click handler gets the item; the handler's cast must match the type string
            // or it throws InvalidCastException.
            btnopenDetails.SetBinding(Button.CommandParameterProperty, new Binding("."));

            btnopenDetails.Clicked += BtnopenDetails_Clicked;
            roundButton.Content = btnopenDetailsStack;
            roundButton.CornerRadius = (float)(App.ScreenHeight * 0.01);
            roundButton.HeightRequest = App.ScreenHeight * 0.085;
            roundButton.WidthRequest = App.ScreenHeight * 0.085;



            // Cells in one row: column 0 holds the thumbnail, column 1 the text, and column 2 the
            // details button.
            focusWindowGrid.Children.Add(iconStack, 0, 0);
            focusWindowGrid.Children.Add(informationGrid, 1, 0);
            focusWindowGrid.Children.Add(roundButton,2,0);

           

            // The thumbnail source comes from the item's Icon.path, and the title from
            // content.title for every type.
            image.SetBinding(Image.SourceProperty, new Binding("Icon.path"));

            titleLabel.SetBinding(Forms9Patch.Label.TextProperty, new Binding("content.title"));
            // This test stands apart from the chain below, but that chain never matches
            // "structure", so each of the four types gets exactly one binding for the upper line;
            // "sungpath" and any other value leave that line unbound.
            if (type.Equals("structure"))
            {
                organizationLabel.SetBinding(Forms9Patch.Label.TextProperty, new Binding("content.extra"));
            }
                
            

            if (type.Equals("event"))
            {
                organizationLabel.SetBinding(Forms9Patch.Label.TextProperty, new Binding("first_occurrence"));
                
            }
                
            else if(type.Equals("poi"))
            {
                organizationLabel.SetBinding(Forms9Patch.Label.TextProperty, new Binding("organization"));
            }
            else if(type.Equals("occurrence"))
            {
                organizationLabel.SetBinding(Forms9Patch.Label.TextProperty, new Binding("date_time"));
            }
                

            focusWindowFrame.Content = focusWindowGrid;
            stack.Children.Add(focusWindowFrame);
        }

        /// <summary>
        /// Shows the page's loading box, picks the item's model class and target page from type,
        /// awaits an animated push, and hides the box only after the push completes; an exception
        /// from a cast or from navigation skips the line that hides it.
        /// </summary>
        private async void BtnopenDetails_Clicked(object sender, EventArgs e)
        {
            page.boxLoading.IsVisible = true;
            
            var button = (Button)sender;
            
            if (type.Equals("event"))
            {
                var eventClicked = (Event)button.CommandParameter;

                // The event, poi and occurrence branches all open ItemInformationBasePage, passing
                // the kind string, the item's id, and "poi" as the third argument.
                await page.Navigation.PushAsync(new ItemInformationBasePage("event", eventClicked.id,"poi"),true);
            }
                
            else if(type.Equals("poi"))
            {
                var attractionClicked = (Attraction)button.CommandParameter;

                await page.Navigation.PushAsync(new ItemInformationBasePage("poi", attractionClicked.id, "poi"), true);

            }

            else if (type.Equals("structure"))
            {
                var structureClicked = (Structure)button.CommandParameter;

                // Structures open a separate page, built from the id with null as the second
                // argument.
                await page.Navigation.PushAsync(new StructureInformationBasePage(structureClicked.id, null), true);

            }else if (type.Equals("occurrence"))
            {
                var occurrenceClicked = (EventOccurrence)button.CommandParameter;

                await page.Navigation.PushAsync(new ItemInformationBasePage("occurrence", occurrenceClicked.id, "poi"), true);
            }
            else if (type.Equals("sungpath"))
            {
                // "sungpath" items are cast to Attraction, the same class as "poi", but they open
                // SungPathDatailPage instead.
                var attractionClicked = (Attraction)button.CommandParameter;

                await page.Navigation.PushAsync(new SungPathDatailPage(attractionClicked.id), true);

            }
            else
            {
                // Any other type string shows an alert and pushes no page.
                await page.DisplayAlert("Attenzione", "Elemento non riconosciuto", "OK");

            }

            page.boxLoading.IsVisible = false;
        }




        public StackLayout getStack()
        {
            return stack;
        }

        /// <summary>
        /// Returns the public field f, which this class never assigns, so the result is null unless
        /// a caller has set it.
        /// </summary>
        public Frame getFrame()
        {
            return f;
        }

        /// <summary>
        /// Empty virtual hook; the click handler does not call it.
        /// </summary>
        public virtual void OnOpenDetails()
        {
        }

       
    }
}
