/*
 * Selectable cell type whose nested Data and Item classes declare no members.
 */
namespace dalnetix.UI.Cell
{
    class CSelectableListCell
    {
        internal class Data
        {
        }

        internal class Item
        {
        }
    }
}
