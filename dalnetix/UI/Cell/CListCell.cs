/*
 * Cell type whose nested Data and Item classes declare no members.
 */
namespace dalnetix.UI.Cell
{
    class CListCell
    {
        internal class Data
        {
        }

        internal class Item
        {
        }
    }
}
