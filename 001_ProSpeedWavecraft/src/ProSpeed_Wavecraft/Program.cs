/*
 * The start of the game on the desktop: the mouse stands in for the finger on the phone's touch
 * screen, then the game runs until it exits.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace ProSpeed_Wavecraft
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new Game())
            {
                TouchPanel.EnableMouseTouchPoint = true;
                TouchPanel.EnableMouseGestures = true;
                game.Run();
            }
        }
    }
}
