/*
 * Occlusion test levels; Enabled aliases Simple, and Disabled and NoCheck alias None.
 */
namespace Dalderel.Entities.ScreenSpace
{
    public enum OcclusionTestState
    {
        None = 0,
        Simple = 1,
        Adaptive = 2,
        Enabled = Simple,
        Disabled = None,
        NoCheck = None,
    }
}
