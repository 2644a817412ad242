/*
 * Model class with no members; it holds no data.
 */
namespace melvoza.Models
{
    public class Payments
    {
    }
}
