/*
 * Data for one menu row; MenuListView binds Title, IconSource and bottomSeparator to its row
 * template.
 */
using System;

namespace DalriVik.Menu
{
    public class MenuElement
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }


        public bool bottomSeparator { get; set; }

        public string MenuParameter { get; set; }

    }
}
