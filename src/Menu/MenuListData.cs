/*
 * A fixed list of seven menu entries, added in display order when the list is constructed, which
 * MenuListView uses as its items. Titles come from AppResources, except for the home and language
 * entries.
 */
using DalriVik.Views;
using System.Collections.Generic;

namespace DalriVik.Menu
{
    public class MenuListData : List<MenuElement>
    {
        public MenuListData()
        {
            //Inizializza il menù
            Add(new MenuElement { Title = "Home", IconSource="home_menu.png", TargetType= typeof(MainPage) });
            // Both visit entries use ItemInformationBasePage and differ only by MenuParameter, "1"
            // or "2".
            Add(new MenuElement { Title = AppResources.VISIT_PIEDIGROTTA, IconSource = "church.png", TargetType = typeof(ItemInformationBasePage), MenuParameter="1" });
            // bottomSeparator=true draws a line under this row, setting the visits apart from the
            // entries that follow.
            Add(new MenuElement { Title = AppResources.VISIT_MURAT, IconSource = "castle.png", TargetType = typeof(ItemInformationBasePage), MenuParameter = "2", bottomSeparator=true });
            Add(new MenuElement { Title = AppResources.QR_CODE, IconSource = "qrcode_menu.png", TargetType = typeof(ScannerPage) });
            Add(new MenuElement { Title = AppResources.CREDITS, IconSource = "credits_menu.png", TargetType = typeof(CreditsPage),bottomSeparator=true });
            // Both language entries target MainPage; their MenuParameter holds the language code
            // "it" or "en".
            Add(new MenuElement { Title = "Italiano", IconSource = "ita.png", TargetType = typeof(MainPage), MenuParameter="it" });
            Add(new MenuElement { Title = "English", IconSource ="eng.png", TargetType = typeof(MainPage), MenuParameter="en" }); 


        }
    }
}
