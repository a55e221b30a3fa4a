/*
 * Screen states; Active aliases Enabled, so both names share the value 2.
 */
namespace Dalderel.ScreenManagement
{
    public enum XScreenState
    {
        DelayedEnabling = 0,
        Disabled = 1,
        Enabled = 2,
        Covered = 3,
        Enabling = 4,
        Disabling = 5,
        Covering = 6,
        Uncovering = 7,
        Closing = 8,
        Active = Enabled,
    }
}
