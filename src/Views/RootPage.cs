/*
 * Hosts a split-view shell with a MenuPage on the master side and the chosen page, wrapped in a
 * NavigationPage, on the detail side. Selecting a menu entry runs NavigateTo. That method shows a
 * point-of-interest page, switches the language and rebuilds MainPage, or creates the entry's
 * TargetType by reflection.
 */
using DalriVik.Menu;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DalriVik.Views
{
    public class RootPage : MasterDetailPage
    {

        private MenuPage menuPage;

        public RootPage(Page page)
        {
            menuPage = new MenuPage();
            // After each navigation the menu's SelectedItem is set to null, which raises this
            // event again with a null item that NavigateTo ignores. Clearing the selection also
            // lets the same entry be tapped twice in a row.
            menuPage.Menu.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuElement);
            this.MasterBehavior = MasterBehavior.SplitOnLandscape;
            Master = menuPage;
            Detail = new NavigationPage(page);
        }

        async void NavigateTo(MenuElement menu)
        {
            if (menu == null)
                return;
            if (menu.TargetType.Equals(typeof(ItemInformationBasePage)))
            {
                // MenuParameter must hold a whole number such as "7", because int.Parse throws on
                // anything else.
                int item_id = int.Parse(menu.MenuParameter);
                Detail = new RootPage(new ItemInformationBasePage("poi", item_id, "poi"));
                menuPage.Menu.SelectedItem = null;
                IsPresented = false;
            }
            else
            {
                if (menu.TargetType.Equals(typeof(MainPage)))
                {
                    if (menu.MenuParameter != null)
                    {
                        App.ChangeLanguage(menu.MenuParameter);
                        menuPage.Menu.SelectedItem = null;
                        IsPresented = false;
                        Application.Current.MainPage = new MainPage();
                        return;
                    }
                }
                // Activator.CreateInstance only succeeds if the target type has a public
                // parameterless constructor.
                Page page = (Page)Activator.CreateInstance(menu.TargetType);
                if (menu.TargetType == typeof(MainPage))
                {
                    Application.Current.MainPage = new MainPage();
                }    
                else
                {
                    Detail = new NavigationPage(page);
                    menuPage.Menu.SelectedItem = null;
                    IsPresented = false;
                }
            }
        }

        private void closeMenu()
        {
            menuPage.Menu.SelectedItem = null;
            IsPresented = false;
        }
    }
}
