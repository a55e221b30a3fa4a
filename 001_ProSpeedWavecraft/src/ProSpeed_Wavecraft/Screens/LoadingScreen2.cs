/*
 * Shows a large LOADING title that moves from p1 toward p2 and fades with the transition alpha,
 * with both transitions lasting 550 ms. The static Load turns off ExitIfLastScreenIsGone and
 * optionally closes every current screen. It then hands the previous flag value to the base
 * constructor along with the screens to load.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;

namespace ProSpeed_Wavecraft.Screens
{
    public class LoadingScreen2 : XLoadingScreen
    {
        public const string TEXT = "LOADING";

        private SpriteFont _font;
        private readonly float _rotation;
        private float relativeTextHalfLength;

        public static LoadingScreen2 Load(XGame game,  bool closeOtherScreens,
                                params InstanceParameters[] screensToLoad)
        {
            var oldExitIfLastScreenIsGoneValue = game.ExitIfLastScreenIsGone;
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

            var loadingScreen = new LoadingScreen2(screensToLoad, oldExitIfLastScreenIsGoneValue, closeOtherScreens)
                                    {ShowLoadingIndicator = closeOtherScreens};

            game.AddScreen(loadingScreen);

            return loadingScreen;
        }


        //Inits
        protected LoadingScreen2(InstanceParameters[] screensToLoad,
                                bool oldExitIfLastScreenIsGoneValue,
                                bool otherScreensMustBeClosed)
            : base(screensToLoad, oldExitIfLastScreenIsGoneValue, otherScreensMustBeClosed)
        {
            p2 = new Vector2(400, 240);

            p1 = new Vector2(0, 275);

            _rotation = MathHelper.ToRadians(-5);
            TransitionOffTime = TimeSpan.FromSeconds(550f/1000f);
            TransitionOnTime =  TimeSpan.FromSeconds(550f/1000f);
        }

        public override void Load()
        {
            base.Load();
            _font = Game.Content.Load<SpriteFont>("UI//titlefont");
            // The text width as a fraction of 400, the horizontal distance from p1 to p2; a
            // 120-pixel title gives 0.3.
            relativeTextHalfLength = _font.MeasureString(TEXT).X/400f;
        }

        private Vector2 p1;
        private Vector2 p2;
        private Vector2 position;

        //Draw
        public override void DrawLoadingIndicator(GameTime gameTime)
        {

            // Movement starts only once TransitionAlpha exceeds that fraction, and the square root
            // makes it fast at first and then slower. With a fraction of 0.3 and alpha 1, the
            // factor is sqrt(0.7) ≈ 0.84, which puts the text near (335, 246).
            position = Vector2.Lerp(p1, p2, (float)Math.Pow(Math.Max(0f, TransitionAlpha - relativeTextHalfLength), 0.5));

            Game.SpriteBatch.Begin();

            // The origin is in text pixels, so the rotation pivots half a pixel in from the text's
            // top-left corner.
            Game.SpriteBatch.DrawString(_font, TEXT,
                                        position,
                                        Color.White*TransitionAlpha,
                                        _rotation,
                                        new Vector2(0.5f),
                                       1, 0, 0f);


            Game.SpriteBatch.End();

        }
    }
}
