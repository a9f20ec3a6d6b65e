/*
 * Builds a detail page for an event, for a single occurrence of an event, or for an attraction,
 * with a map header over a gray body of labels. Each constructor first calls setPage, which builds
 * the layout tree and, through setContent and initializeParameters, creates the labels and adds
 * the fixed sections: title, address and contacts. The constructor then fills those labels from
 * its model and appends optional sections for notices, opening hours, dates or a list of
 * occurrences. When coordinates are known, the map is centred on them and gets one pin, and
 * tapping that pin offers navigation to the same spot.
 */
using PanCardView;
using DalriVik.Helper;
using DalriVik.Models;
using DalriVik.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace DalriVik.Views
{
    public class InfoPage : BasePage
    {
        private ScrollView mainScrollView;
        private AbsoluteLayout mainAbsoluteLayout;
        private AbsoluteLayout headerGridAbsoluteLayout;
        private Grid mainGrid;
        private Label title;
        private Label address;
        private Label website;
        private Label email;
        private Label phone;
        private Label social;
        private Label openingTime;
        private Label addressLabel;
        private Label contactLabel;
        private Label openingTimeLabel;
        private Label noticeLabel;
        private StackLayout bodyStackLayout;
        private TapGestureRecognizer gestureRecognizerOpenNavigation;
        /// <summary>
        /// Set only where a pin is added, from the same coordinates as the pin, so Map_PinClicked
        /// never runs while this is still unset.
        /// </summary>
        private Location location;


        /// <summary>
        /// A field initializer runs before any constructor body, so the map already exists when
        /// setPage places it in the header and hooks its pin event.
        /// </summary>
        Map map = new Map
        {
            MapType = MapType.Street
        };

        public InfoPage(Event @event)
        {
            Title = @event.content.title;
            // setPage must run before any label is touched: the labels are created only inside it,
            // through setContent and initializeParameters, so they are null until then.
            setPage();
            title.Text = @event.content.title;
            // Without a position the address reads "N.D.", no pin is added and the map keeps its
            // default region.
            if (@event.position != null)
            {
                address.Text = @event.position.address;
                var position = new Position(@event.position.latitude, @event.position.longitude);
                location = new Location(@event.position.latitude,@event.position.longitude);
                // Centres the view on the pin with a one-mile radius, so the surrounding streets
                // are visible around it.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1)));
                Pin pin = new Pin
                {
                    Position = position,
                    Label = @event.name,
                };

                // The pin is a map-marker glyph drawn at 55 units in the event type's colour, or
                // in blue when the event has no type.
                if (@event.type != null)
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, @event.type.color, "FontAwesomeSolid")
                    });
                }
                else
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, Color.Blue.ToHex(), "FontAwesomeSolid")
                    });
                }

                map.Pins.Add(pin);
            }
            else
            {
                address.Text = "N.D.";
            }

            // Only the first contact is shown. With no contacts only phone reads "N.D."; email,
            // website and social stay empty but remain in the body, because setContent has already
            // added them.
            if (@event.contacts.Count > 0)
            {
                phone.Text = AppResources.PHONE + ": ";
                // Each field falls back to "N.D." on its own, so one contact can show some values
                // and "N.D." for the rest.
                phone.Text += @event.contacts[0].phone != null? @event.contacts[0].phone: "N.D.";
                email.Text = "Email: ";
                email.Text += @event.contacts[0].email != null? @event.contacts[0].email: "N.D.";
                website.Text = AppResources.WEB_SITE + ": ";
                website.Text += @event.contacts[0].web_site != null? @event.contacts[0].web_site : "N.D.";
                // The social label renders its text as HTML, so any markup in the social value is
                // interpreted rather than shown literally.
                social.TextType = TextType.Html;
                social.Text = "Social : ";
                social.Text += @event.contacts[0].social != null ? @event.contacts[0].social : "N.D.";
            }
            else
            {
                phone.Text = "N.D.";
            }
            // The notice heading is added as soon as extras is non-empty. Only extras whose type
            // is "Avvisi" then add a line, written as name, " - ", json_content.
            if (@event.extras.Count > 0)
            {
                noticeLabel.Text = AppResources.NOTICE;
                bodyStackLayout.Children.Add(noticeLabel);
                foreach (var extra in @event.extras) {
                    if (extra.type.type.Equals("Avvisi"))
                    {
                        bodyStackLayout.Children.Add(new Label
                        {
                            Text = extra.name + " - " + extra.json_content
                        });
                    }
                }
            }

            // Occurrences are shown as a list under a "Date: " heading, appended after the
            // notices.
            if (@event.occurrences.Count > 0)
            {
                StackLayout stackLayout = new StackLayout();

                // Row height is 12% of the screen height, truncated to an int, plus 15: for a
                // height of 805, 0.12 × 805 = 96.6, which gives 96 + 15 = 111.
                ListView listView = new ListView()
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    BackgroundColor = Color.Transparent,
                    RowHeight = (int) (App.ScreenHeight*0.12) + 15,
                };
                listView.ItemsSource = @event.occurrences;
                listView.ItemTemplate = new ItemListDataTemplate("occurrence", this).template;

                Label label = new Label
                {
                    Text = "Date: ",
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                };
                stackLayout.Children.Add(label);
                stackLayout.Children.Add(listView);
                bodyStackLayout.Children.Add(stackLayout);
            }
        }

        /// <summary>
        /// Shows one occurrence, falling back to its parent event for position and contacts when
        /// the occurrence has none of its own.
        /// </summary>
        public InfoPage(EventOccurrence occurrence)
        {
            Title = occurrence.content.title;
            setPage();
            title.Text = occurrence.content.title;
            if (occurrence.position != null)
            {
                address.Text = occurrence.position.address;
                var position = new Position(occurrence.position.latitude, occurrence.position.longitude);
                location = new Location(occurrence.position.latitude, occurrence.position.longitude);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1)));
                Pin pin = new Pin
                {
                    Position = position,
                    Label = occurrence.name,
                };

                // The pin colour always comes from the parent event's type, even when the position
                // is the occurrence's own.
                if (occurrence.@event.type != null)
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, occurrence.@event.type.color, "FontAwesomeSolid")
                    });
                }
                else
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, Color.Blue.ToHex(), "FontAwesomeSolid")
                    });
                }

                map.Pins.Add(pin);
            }
            else if (occurrence.@event.position != null)
            {
                address.Text = occurrence.@event.position.address;
                var position = new Position(occurrence.@event.position.latitude, occurrence.@event.position.longitude);
                location = new Location(occurrence.@event.position.latitude, occurrence.@event.position.longitude);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1)));
                Pin pin = new Pin
                {
                    Position = position,
                    Label = occurrence.name,
                };

                if (occurrence.@event.type != null)
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, occurrence.@event.type.color, "FontAwesomeSolid")
                    });
                }
                else
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, Color.Blue.ToHex(), "FontAwesomeSolid")
                    });
                }

                map.Pins.Add(pin);
            }
            else
            {
                address.Text = "N.D.";
            }

            // The contact block follows the same first-contact, "N.D."-per-field rule, trying the
            // occurrence's contacts first and the event's second.
            if (occurrence.contacts.Count > 0)
            {
                phone.Text = AppResources.PHONE + ": ";
                phone.Text += occurrence.contacts[0].phone != null ? occurrence.contacts[0].phone : "N.D.";
                email.Text = "Email: ";
                email.Text += occurrence.contacts[0].email != null ? occurrence.contacts[0].email : "N.D.";
                website.Text = AppResources.WEB_SITE + ": ";
                website.Text += occurrence.contacts[0].web_site != null ? occurrence.contacts[0].web_site : "N.D.";
                social.TextType = TextType.Html;
                social.Text = "Social : ";
                social.Text += occurrence.contacts[0].social != null ? occurrence.contacts[0].social : "N.D.";
            }
            else if(occurrence.@event.contacts.Count > 0)
            {
                phone.Text = AppResources.PHONE + ": ";
                phone.Text += occurrence.@event.contacts[0].phone != null ? occurrence.@event.contacts[0].phone : "N.D.";
                email.Text = "Email: ";
                email.Text += occurrence.@event.contacts[0].email != null ? occurrence.@event.contacts[0].email : "N.D.";
                website.Text = AppResources.WEB_SITE + ": ";
                website.Text += occurrence.@event.contacts[0].web_site != null ? occurrence.@event.contacts[0].web_site : "N.D.";
                social.TextType = TextType.Html;
                social.Text = "Social : ";
                social.Text += occurrence.@event.contacts[0].social != null ? occurrence.@event.contacts[0].social : "N.D.";
            }
            else
            {
                phone.Text = "N.D.";
            }

            // The date section is always added, in this order: heading, then openingTime, which
            // nothing here gives text, then the date line.
            openingTimeLabel.Text = AppResources.DATE;
            bodyStackLayout.Children.Add(openingTimeLabel);
            bodyStackLayout.Children.Add(openingTime);

            // When timeEnd is set, the line reads date_time, " - ", timeEnd; otherwise it is
            // date_time alone.
            var timeEnd = occurrence.timeEnd != null ? " - "+occurrence.timeEnd : "";
            bodyStackLayout.Children.Add(new Label
            {
                Text = occurrence.date_time + timeEnd
            });

            // Notices come only from the occurrence's own extras; the parent event's extras are
            // not read here.
            if (occurrence.extras.Count > 0)
            {
                noticeLabel.Text = AppResources.NOTICE;
                bodyStackLayout.Children.Add(noticeLabel);
                foreach (var extra in occurrence.extras)
                {
                    if (extra.type.type.Equals("Avvisi"))
                    {
                        bodyStackLayout.Children.Add(new Label
                        {
                            Text = extra.name + " - " + extra.json_content
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Shows an attraction. Its extras are sorted between two headings, opening hours and
        /// notices, each added only when a matching extra first appears.
        /// </summary>
        public InfoPage(Attraction poi)
        {
            Title = poi.content.title;
            setPage();
            title.Text = poi.content.title;
            if (poi.position != null)
            {
                address.Text = poi.position.address;
                // Clears any pins first, so the map holds only this attraction's pin.
                map.Pins.Clear();
                var position = new Position(poi.position.latitude, poi.position.longitude);
                location = new Location(poi.position.latitude, poi.position.longitude);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMiles(1)));
                Pin pin = new Pin
                {
                    Position = position,
                    Label = poi.name,
                };

                if (poi.type != null)
                {
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, poi.type.color, "FontAwesomeSolid")
                    });
                }
                else
                {
                    // Attractions without a type fall back to forest green instead of the blue
                    // used for events.
                    pin.Icon = BitmapDescriptorFactory.FromView(new ContentView
                    {
                        WidthRequest = 55,
                        HeightRequest = 55,
                        BackgroundColor = Color.Transparent,
                        Content = LayoutHelper.labelIcon("\uF3C5", 55, Color.ForestGreen.ToHex(), "FontAwesomeSolid")
                    });
                }

                map.Pins.Add(pin);
            }
            else
            {
                address.Text = "N.D.";
            }

            if (poi.contacts.Count > 0)
            {
                phone.Text = AppResources.PHONE + ": ";
                phone.Text += poi.contacts[0].phone != null ? poi.contacts[0].phone : "N.D.";
                email.Text = "Email: ";
                email.Text += poi.contacts[0].email != null ? poi.contacts[0].email : "N.D.";
                website.Text = AppResources.WEB_SITE + ": ";
                website.Text += poi.contacts[0].web_site != null ? poi.contacts[0].web_site : "N.D.";
                social.TextType = TextType.Html;
                social.Text = "Social : ";
                social.Text += poi.contacts[0].social != null ? poi.contacts[0].social : "N.D.";
            }
            else
            {
                phone.Text = "N.D.";
            }

            // Headings land where their first match occurs and lines follow the order of extras.
            // For extras [Avvisi A, Orari B, Avvisi C] the body reads: notice heading, A,
            // opening-time heading, B, C, so C appears below the opening-time heading.
            if (poi.extras.Count > 0)
            {
                foreach (var extra in poi.extras)
                {
                    if (extra.type.type.Equals("Orari di apertura"))
                    {
                        // Adds the heading only once, on the first matching extra. The label is
                        // new from initializeParameters, so Text is null until it is set here.
                        if(openingTimeLabel.Text == null && !bodyStackLayout.Children.Contains(openingTimeLabel))
                        {
                            openingTimeLabel.Text = AppResources.OPENING_TIME;
                            bodyStackLayout.Children.Add(openingTimeLabel);
                        }
                        bodyStackLayout.Children.Add(new Label { Text = extra.name + " - " + extra.json_content });
                    }
                    // The same rule applies to notices: the heading goes in before the first
                    // "Avvisi" line and is never repeated.
                    if (extra.type.type.Equals("Avvisi"))
                    {
                        if(noticeLabel.Text == null && !bodyStackLayout.Children.Contains(noticeLabel))
                        {
                            noticeLabel.Text = AppResources.NOTICE;
                            bodyStackLayout.Children.Add(noticeLabel);
                        }
                        bodyStackLayout.Children.Add(new Label { Text = extra.name + " - " + extra.json_content });
                    }
                }
            }
        }

        /// <summary>
        /// Builds the tree. An absolute layout holds a scroll view that fills it, and the scroll
        /// view holds a two-row grid: the map in a fixed header row and bodyStackLayout in the row
        /// below.
        /// </summary>
        void setPage()
        {
            mainScrollView = new ScrollView();
            mainAbsoluteLayout = new AbsoluteLayout();
            mainAbsoluteLayout.Children.Add(mainScrollView);
            {
                // The body must exist before setContent runs, because setContent adds the fixed
                // labels to it.
                bodyStackLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(15, 10, 10, 15),
                    BackgroundColor = (Color) Application.Current.Resources["LightGrayBackground"],
                };
            }
            // Hooked once per page, because setPage runs once in each constructor.
            map.PinClicked += Map_PinClicked;
            {
                mainGrid = new Grid()
                {
                    RowSpacing = 0,
                };
                // The header row is fixed at 35% of the screen height, so a screen height of 800
                // gives the map 280 units. The body row takes whatever space remains.
                mainGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(App.ScreenHeight * 0.35, GridUnitType.Absolute),
                });
                mainGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });
                // Proportional bounds of (0, 0, 1, 1) with all flags make the scroll view fill the
                // whole outer layout.
                AbsoluteLayout.SetLayoutBounds(mainScrollView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(mainScrollView, AbsoluteLayoutFlags.All);
                mainScrollView.Content = mainGrid;
                {
                    headerGridAbsoluteLayout = new AbsoluteLayout();
                    // The map is wrapped in its own absolute layout and fills it, so it stretches
                    // to the full header row.
                    AbsoluteLayout.SetLayoutBounds(map, new Rectangle(0, 0, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(map, AbsoluteLayoutFlags.All);
                    headerGridAbsoluteLayout.Children.Add(map);
                    mainGrid.Children.Add(headerGridAbsoluteLayout, 0, 0);
                    mainGrid.Children.Add(bodyStackLayout, 0, 1);
                }
            }

            // The finished tree is handed to the base page through mainLayout before setContent
            // fills the body and setPageContent is called.
            mainLayout = mainAbsoluteLayout;
            setContent();
            setPageContent();
        }

        /// <summary>
        /// Asks for confirmation, and on yes starts navigation to the stored location, passing the
        /// page title as the destination's name.
        /// </summary>
        async void Map_PinClicked(object sender, PinClickedEventArgs e)
        {
            if (await DisplayAlert(AppResources.NAVIGATION, AppResources.START_NAVIGATION, AppResources.YES_OPTION, AppResources.NO_OPTION))
            {
                await DalriVik.Helper.Helper.NavigateToLocation(location, Title);
            }
        }

        /// <summary>
        /// Creates the labels, then adds the fixed sections in display order. Anything a
        /// constructor appends later appears below social.
        /// </summary>
        private void setContent()
        {
            initializeParameters();
            addressLabel.Text = AppResources.ADDRESS;
            contactLabel.Text = AppResources.CONTACTS;

            // These labels go in while still empty; the constructor fills them afterwards, and
            // they keep their position because they are already in the stack.
            bodyStackLayout.Children.Add(title);
            bodyStackLayout.Children.Add(addressLabel);
            bodyStackLayout.Children.Add(address);
            bodyStackLayout.Children.Add(contactLabel);
            bodyStackLayout.Children.Add(phone);
            bodyStackLayout.Children.Add(email);
            bodyStackLayout.Children.Add(website);
            bodyStackLayout.Children.Add(social);
        }

        /// <summary>
        /// Headings use RobotoMedium at 16, the title at 18 and values at 14. openingTimeLabel and
        /// noticeLabel are created but not added, so their null Text marks that their section has
        /// not yet been added.
        /// </summary>
        private void initializeParameters()
        {
            addressLabel = new Label
            {
                FontFamily = "RobotoMedium",
                FontSize = 16
            };
            contactLabel = new Label
            {
                FontFamily = "RobotoMedium",
                FontSize = 16
            };
            openingTimeLabel = new Label
            {
                FontFamily = "RobotoMedium",
                FontSize = 16
            };
            noticeLabel = new Label
            {
                FontFamily = "RobotoMedium",
                FontSize = 16
            };
            title = new Label
            {
                FontSize = 18,
                FontFamily = "RobotoMedium",
            };
            address = new Label
            {
                FontSize = 14,
            };
            website = new Label
            {
                FontSize = 14,
            };
            email = new Label
            {
                FontSize = 14,
            };
            phone = new Label
            {
                FontSize = 14,
            };
            social = new Label
            {
                FontSize = 14,
            };
            openingTime = new Label
            {
                FontSize = 14,
            };
        }
    }
}
