/*
 * An image cell whose text colour starts as white.
 */
using Xamarin.Forms;

namespace DalriVik.Menu
{
    public class MenuCell : ImageCell
    {

        public MenuCell()
        {
            TextColor = Color.White;
        }
    }
}
