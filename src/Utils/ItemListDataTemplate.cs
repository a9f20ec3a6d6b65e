using DalriVik.Views;
using Xamarin.Forms;

namespace DalriVik.Utils
{
    /// <summary>
    /// Row of every item list: a FocusPoi card, whose button opens the item by the same type
    /// string ("poi", "event", "structure", "occurrence", "sungpath").
    /// </summary>
    public class ItemListDataTemplate
    {
        public DataTemplate template;

        public ItemListDataTemplate(string type, BasePage page)
        {
            template = new DataTemplate(() => new ViewCell { View = new FocusPoi(page, type).getStack() });
        }
    }
}
