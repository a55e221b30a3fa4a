/*
 * Draws a faint loading label that slides along the line from P1 to P2 and fades in, tilted by
 * five degrees, while the base loading screen brings in the requested screens. Load sizes the
 * motion from the label's measured width. The static Load helpers optionally close the existing
 * screens before adding the loading screen to the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.XFrame.Core;

namespace ProSpeed_Wavecraft.Screens
{
    public class LoadingScreen : XLoadingScreen
    {
        private readonly float _rotation;

        private XFrameControlAnimator _animator;
        private SpriteFont _font;
        private Vector2 _offset1;

        public Vector2 P1 = new Vector2(-400, 310);
        public Vector2 P2 = new Vector2(400, 240);
        private XFrameText _text;
        private float t;
        private float v;

        protected LoadingScreen(InstanceParameters[] screensToLoad, bool otherScreensMustBeClosed)
            : base(screensToLoad, true, otherScreensMustBeClosed)
        {
            _rotation = MathHelper.ToRadians(-5);
            t = 0f;
        }

        public override void Load()
        {
            base.Load();
            _font = Game.Content.Load<SpriteFont>("UI//smallfont");
            // v is half the label's width as a fraction of the 800-pixel horizontal span from P1
            // to P2, plus 10%. For example, a 160-pixel label gives 0.2, halved 0.1, times 1.1 is
            // 0.11.
            v = 0.00125f*_font.MeasureString(Strings.LOADING).X;
            v /= 2f;
            v *= 1.1f;
            // Raising both points by half the text height centres the label vertically on the
            // P1–P2 line.
            P1 -= new Vector2(0, _font.MeasureString(Strings.LOADING).Y/2f);
            P2 -= new Vector2(0, _font.MeasureString(Strings.LOADING).Y/2f);
        }

        public static XLoadingScreen Load(XGame game, params InstanceParameters[] screensToLoad)
        {
            return Load(game, true, screensToLoad);
        }

        public static XLoadingScreen Load(XGame game, bool closeOtherScreens,
                                          params InstanceParameters[] screensToLoad)
        {
            var oldExitIfLastScreenIsGoneValue = game.ExitIfLastScreenIsGone;
            // Turned off before the existing screens are closed, so the flag stays off while no
            // screen remains.
            game.ExitIfLastScreenIsGone = false;


            //screens gehen lassen wenns gewünscht ist
            if (closeOtherScreens)
            {
                foreach (var screen in game.GetScreens())
                {
                    //könnten sonst auch popups schließen und wir übergeben das eigentliche screen
                    screen.Close();
                }
            }

            var loadingScreen = new LoadingScreen(screensToLoad, closeOtherScreens);
            loadingScreen.ShowLoadingIndicator = closeOtherScreens;

            game.AddScreen(loadingScreen);

            return loadingScreen;
        }


        //Draw
        public override void DrawLoadingIndicator(GameTime gameTime)
        {
            // t grows by one for each TransitionOnTime of elapsed time and is neither reset nor
            // clamped here; it drives both the position and the alpha.
            t += (float) (gameTime.ElapsedGameTime.TotalMilliseconds/TransitionOnTime.TotalMilliseconds);


            // Lerping at t minus v starts the label to the left of P1. With v = 0.11 at t = 0, its
            // left edge sits 11% of the span before P1, and it reaches P1 when t equals v;
            // Vector2.Lerp extrapolates outside 0..1.
            _offset1 = Vector2.Lerp(P1, P2, t - v);

            Game.SpriteBatch.Begin();

            Game.SpriteBatch.DrawString(_font, Strings.LOADING,
                                        _offset1,
                                        Color.White*0.75f*t*TransitionAlpha,
                                        _rotation,
                                        Vector2.Zero,
                                        1, 0, 0f);


            Game.SpriteBatch.End();
        }
    }
}
