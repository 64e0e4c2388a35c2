/*
 * A shop category's string id and a watched flag.
 */
namespace Records
{
     public class ShopCategory
    {
         public string id;
         public bool watched;
    }
}
