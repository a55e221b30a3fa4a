/*
 * Lists the award tiers in the order Gold, Silver, Bronze, then None.
 */
namespace TallaNia
{
    public enum Award
    {
        Gold,
        Silver,
        Bronze,
        None
    }
}
