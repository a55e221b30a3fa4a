/*
 * Contract that creates a game screen for a given screen type.
 */
using System;

namespace Dalderel.ScreenManagement
{
    public interface IScreenFactory
    {
        XGameScreen CreateScreen(Type screenType);
    }
}
