/*
 * Shows a popup scene for live tuning of the running game scene's physics values: boat mass,
 * handling data and material, water fluid volume, and the smart camera's spring values. Each value
 * gets a button in a scroll panel, and one more button resets the boat. Selecting a value button
 * opens the platform keyboard through Guide.BeginShowKeyboardInput, pre-filled with the current
 * value. Its callback parses the typed text, writes the number straight into the shared GameScene
 * objects and closes the popup. Button labels are built once in the constructor, so they show the
 * values as they were when the popup opened.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using TallaNia.UI.Controls;
using Dalderel.Core;
using Dalderel.Core.Camera;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;

namespace TallaNia.Screens.test
{
    /// <summary>
    /// Popup scene that reads and writes tuning values through the GameScene passed in, keeping no
    /// copies of them; every edit or reset ends by closing this scene.
    /// </summary>
    public class IngameSettings : XScene
    {
        /// <summary>
        /// The only link to the values being tuned; every label, default keyboard text and callback
        /// goes through this reference, so changes land directly on the live boat, water and
        /// camera.
        /// </summary>
        readonly GameScene _gameScene;
        /// <summary>
        /// Holds all buttons and the trailing placeholder, so the list can be taller than the
        /// screen.
        /// </summary>
        readonly XFrameScrollPanel _scrollPanel;

        public IngameSettings(XContentManager contentManager, GameScene gameScene)
            : base(contentManager)
        {
            _gameScene = gameScene;
            IsPopup = true;
            // Both transition times are zero, so the popup has no timed fade on opening or on any
            // of the Close calls below.
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;

            // The scrollbar uses the theme foreground colour scaled by 0.65; in XNA multiplying a
            // Color by a float scales every channel, alpha included.
            _scrollPanel = new XFrameScrollPanel()
            {
                ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor * 0.65f,
            };

            // The panel is added with two texture paths, for the scrollbar and its corner.
            Add( _scrollPanel,new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner") );

            // Running vertical position for the buttons, each placed at x 400 and then advanced by
            // 50; the first sits at 153, the second at 203, and the last boat row at 803.
            float y = 153f;
            // The reset button takes no input and runs e1_OnMenuItemSelecting directly.
            AnimatedTextButton e1 = new AnimatedTextButton("RESET BOAT", new Vector2(400f, y), 1f);
            e1.OnSelected += new AnimatedTextButtonSelected(e1_OnMenuItemSelecting);
            _scrollPanel.Add(e1, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            // The label is concatenated with the mass at construction time; edits made later do
            // not change this text, though the popup closes after each edit anyway.
            AnimatedTextButton texta = new AnimatedTextButton("BOAT WEIGHT: " + _gameScene.Boat.Mass, new Vector2(400f, y), 1f);
            texta.OnSelected += new AnimatedTextButtonSelected(e2_OnMenuItemSelecting);
            _scrollPanel.Add(texta, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textb = new AnimatedTextButton("MAX FORCE: " + _gameScene.Boat.Data.MaxForce, new Vector2(400f, y), 1f);
            textb.OnSelected += new AnimatedTextButtonSelected(e3_OnMenuItemSelecting);
            _scrollPanel.Add(textb, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textc = new AnimatedTextButton("AGILLITY: " + _gameScene.Boat.Data.Agility, new Vector2(400f, y), 1f);
            textc.OnSelected += new AnimatedTextButtonSelected(e4_OnMenuItemSelecting);
            _scrollPanel.Add(textc, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textd = new AnimatedTextButton("FORCE ACCELERATION: " + _gameScene.Boat.Data.ForceAcceleration, new Vector2(400f, y), 1f);
            textd.OnSelected += new AnimatedTextButtonSelected(e5_OnMenuItemSelected);
            _scrollPanel.Add(textd, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton texte = new AnimatedTextButton("FORCE DEACCELERATION: " + _gameScene.Boat.Data.ForceDeacceleration, new Vector2(400f, y), 1f);
            texte.OnSelected += new AnimatedTextButtonSelected(e6_OnMenuItemSelected);
            _scrollPanel.Add(texte, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            // The water rows read and write the same FluidVolume object held by the scene's Water,
            // so a change affects the fluid simulation immediately.
            AnimatedTextButton textf = new AnimatedTextButton("WATER Lin.Damp: " + _gameScene.Water.FluidVolume.LinearDamping, new Vector2(400f, y), 1f);
            textf.OnSelected += new AnimatedTextButtonSelected(e7_OnMenuItemSelected);
            _scrollPanel.Add(textf, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textg = new AnimatedTextButton("WATER Ang.Damp: " + _gameScene.Water.FluidVolume.AngularDamping, new Vector2(400f, y), 1f);
            textg.OnSelected += new AnimatedTextButtonSelected(e8_OnMenuItemSelected);
            _scrollPanel.Add(textg, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton texth = new AnimatedTextButton("WATER Density: " + _gameScene.Water.FluidVolume.Density, new Vector2(400f, y), 1f);
            texth.OnSelected += new AnimatedTextButtonSelected(e9_OnMenuItemSelected);
            _scrollPanel.Add(texth, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton texti = new AnimatedTextButton("WATER Max Depth: " + _gameScene.Water.FluidVolume.MaxDepth, new Vector2(400f, y), 1f);
            texti.OnSelected += new AnimatedTextButtonSelected(e10_OnMenuItemSelected);
            _scrollPanel.Add(texti, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textj = new AnimatedTextButton("BOAT Bounciness: " + _gameScene.Boat.Material.Bounciness, new Vector2(400f, y), 1f);
            textj.OnSelected += new AnimatedTextButtonSelected(e11_OnMenuItemSelected);
            _scrollPanel.Add(textj, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textk = new AnimatedTextButton("BOAT Kin. Friction: " + _gameScene.Boat.Material.KineticFriction, new Vector2(400f, y), 1f);
            textk.OnSelected += new AnimatedTextButtonSelected(e12_OnMenuItemSelected);
            _scrollPanel.Add(textk, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textl = new AnimatedTextButton("BOAT Stat. Friction: " + _gameScene.Boat.Material.StaticFriction, new Vector2(400f, y), 1f);
            textl.OnSelected += new AnimatedTextButtonSelected(e13_OnMenuItemSelected);
            _scrollPanel.Add(textl, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textm = new AnimatedTextButton("BOAT Art. Deviation: " + _gameScene.Boat.Data.ArtificialDeviation, new Vector2(400f, y), 1f);
            textm.OnSelected += new AnimatedTextButtonSelected(e14_OnMenuItemSelected);
            _scrollPanel.Add(textm, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            // A second 50-step gap with no button, which sets the camera group apart: the last
            // boat row is at 803 and the first camera row lands at 903.
            y += 50f;

            // The scene camera must be an XSmartCamera here and in the camera handlers; with any
            // other camera type the as-cast yields null and reading Mass throws.
            AnimatedTextButton textn = new AnimatedTextButton("camera mass " + (_gameScene.Camera as XSmartCamera).Mass, new Vector2(400f, y), 1f);
            textn.OnSelected += new AnimatedTextButtonSelected(e15_OnSelected);
            _scrollPanel.Add(textn, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton texto = new AnimatedTextButton("camera damping " + (_gameScene.Camera as XSmartCamera).Damping, new Vector2(400f, y), 1f);
            texto.OnSelected += new AnimatedTextButtonSelected(e16_OnSelected);
            _scrollPanel.Add(texto, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            AnimatedTextButton textp = new AnimatedTextButton("camera stiffness " + (_gameScene.Camera as XSmartCamera).Stiffness, new Vector2(400f, y), 1f);
            textp.OnSelected += new AnimatedTextButtonSelected(e17_OnSelected);
            _scrollPanel.Add(textp, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            y += 50f;

            // A 20-unit margin after the last row: the camera rows sit at 903, 953 and 1003, so y
            // goes from 1053 to 1073.
            y += 20f;
            // An invisible zero-width rectangle whose height is y + 63, here 1073 + 63 = 1136, so
            // the panel's content reaches below the last button.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));
        }

        void e17_OnSelected(AnimatedTextButton button)
        {
            // Opens the keyboard for player one, with the title and description both set to the
            // same caption and the current stiffness as the default text. The value is written
            // back in CameraStiffnessChanges, and the state object is null because the callback
            // needs none.
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "CAMERA STIFFNESS", "CAMERA STIFFNESS", (_gameScene.Camera as XSmartCamera).Stiffness.ToString(), CameraStiffnessChanges, null);
        }

        void e16_OnSelected(AnimatedTextButton button)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "CAMERA DAMPING", "CAMERA DAMPING", (_gameScene.Camera as XSmartCamera).Damping.ToString(), CameraDampingChanges, null);
        }

        void e15_OnSelected(AnimatedTextButton button)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "CAMERA MASS", "CAMERA MASS", (_gameScene.Camera as XSmartCamera).Mass.ToString(), CameraMassChanges, null);
        }

        /// <summary>
        /// Shared shape of every value callback: if the async result is completed, it fetches the
        /// typed text, parses it as a float and assigns it only on success. XNA returns null for a
        /// cancelled keyboard, and TryParse on null or text such as "abc" returns false, so the old
        /// value stays. The popup closes in every case.
        /// </summary>
        void CameraDampingChanges(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                // EndShowKeyboardInput completes the operation started by BeginShowKeyboardInput
                // and must be given that same result object.
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                // TryParse uses the current culture, like the ToString that produced the default
                // text, so an unchanged default parses back to the same value; for example "0.8"
                // becomes 0.8f on a culture with a dot decimal separator.
                if (float.TryParse(s, out f))
                {
                    (_gameScene.Camera as XSmartCamera).Damping = f;
                }
            }
            // Close is outside the IsCompleted check, so the popup closes even when nothing was
            // assigned.
            Close();
        }

        /// <summary>
        /// Same pattern for stiffness: typing "120" sets Stiffness to 120f, while an empty entry
        /// leaves it unchanged.
        /// </summary>
        void CameraStiffnessChanges(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    (_gameScene.Camera as XSmartCamera).Stiffness = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Same pattern for camera mass; the value is assigned as parsed, with no range check, so
        /// zero or negative input is passed straight to the camera.
        /// </summary>
        void CameraMassChanges(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    (_gameScene.Camera as XSmartCamera).Mass = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Each boat and water handler follows the same recipe as the camera ones: a caption, the
        /// current value as default text, and a matching callback further down.
        /// </summary>
        void e14_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "BOAT ART DEVIATION", "BOAT ART DEVIATION", _gameScene.Boat.Data.ArtificialDeviation.ToString(), BoatArtDeviationChanged, null);
        }

        void e13_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "BOAT STAT FRICTION", "BOAT STAT FRICTION", _gameScene.Boat.Material.StaticFriction.ToString(), BoatStatFrictionChanged, null);
        }

        void e12_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "BOAT KIN FRICTION", "BOAT KIN FRICTION", _gameScene.Boat.Material.KineticFriction.ToString(), BoatKinFrictionChanged, null);
        }

        void e11_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "BOAT BOUNCINESS", "BOAT BOUNCINESS", _gameScene.Boat.Material.Bounciness.ToString(), BoatBouncinessChanged, null);
        }

        void e10_OnMenuItemSelected(AnimatedTextButton text)
        {
            // The default text is the current MaxDepth formatted with ToString, so accepting the
            // keyboard unchanged writes back the same value.
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "WATER MAX DEPTH", "WATER MAX DEPTH",  _gameScene.Water.FluidVolume.MaxDepth.ToString(), WaterDepthChanged, null);
        }

        void e9_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "WATER DENSITY", "WATER DENSITY", _gameScene.Water.FluidVolume.Density.ToString(), WaterDensityChanged, null);
        }

        void e8_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "WATER ANG DAMP", "WATER ANG DAMP", _gameScene.Water.FluidVolume.AngularDamping.ToString(), WaterAngDampChanged, null);
        }

        void e7_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "WATER LIN DAMP", "WATER LIN DAMP", _gameScene.Water.FluidVolume.LinearDamping.ToString(), WaterLinDampChanged, null);
        }

        void e6_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "FORCE DEACCELERATION", "FORCE DEACCELERATION", _gameScene.Boat.Data.ForceDeacceleration.ToString(), ForceDeaccelerationChanged, null);
        }

        void e5_OnMenuItemSelected(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "FORCE ACCELERATION", "FORCE ACCELERATION", _gameScene.Boat.Data.ForceAcceleration.ToString(), ForceAccelerationChanged, null);
        }

        void e4_OnMenuItemSelecting(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "AGILITY", "AGILITY", _gameScene.Boat.Data.Agility.ToString(), AgilityChanged, null);
        }

        void e3_OnMenuItemSelecting(AnimatedTextButton text)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "MAX FORCE", "MAX FORCE", _gameScene.Boat.Data.MaxForce.ToString(), MaxForceChanged, null);
        }

        void e2_OnMenuItemSelecting(AnimatedTextButton text)
        {
            // Edits the boat's Mass directly on the boat object rather than on Boat.Data, unlike
            // force, agility and deviation.
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "WEIGHT", "WEIGHT", _gameScene.Boat.Mass.ToString(), WeightChanged, null);
        }

        /// <summary>
        /// Sets ArtificialDeviation on the boat data from the parsed text, following the shared
        /// callback pattern.
        /// </summary>
        void BoatArtDeviationChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Data.ArtificialDeviation = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Writes static friction on the boat's Material; kinetic friction and bounciness use the
        /// same Material object.
        /// </summary>
        void BoatStatFrictionChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Material.StaticFriction = f;
                }
            }
            Close();
        }

        void BoatKinFrictionChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Material.KineticFriction = f;
                }
            }
            Close();
        }

        void BoatBouncinessChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Material.Bounciness = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Writes MaxDepth on the water's fluid volume, accepting any value that parses, including
        /// negatives.
        /// </summary>
        void WaterDepthChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Water.FluidVolume.MaxDepth = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Sets the fluid density; for example typing "1.2" assigns 1.2f, and "1,2" fails to parse
        /// on a dot-decimal culture and keeps the old density.
        /// </summary>
        void WaterDensityChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Water.FluidVolume.Density = f;
                }
            }
            Close();
        }

        void WaterAngDampChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Water.FluidVolume.AngularDamping = f;
                }
            }
            Close();
        }

        void WaterLinDampChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Water.FluidVolume.LinearDamping = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Writes ForceDeacceleration on the boat data and closes.
        /// </summary>
        void ForceDeaccelerationChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Data.ForceDeacceleration = f;
                }
            }
            Close();
        }

        void ForceAccelerationChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Data.ForceAcceleration = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Writes the parsed number to Boat.Mass; cancelling the keyboard gives null text, which
        /// fails to parse, so the mass is kept.
        /// </summary>
        void WeightChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if(float.TryParse(s, out f))
                {
                    _gameScene.Boat.Mass = f;
                }
            }
            Close();
        }

        void AgilityChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Data.Agility = f;
                }
            }
            Close();
        }

        void MaxForceChanged(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                string s = Guide.EndShowKeyboardInput(result);
                float f = 0f;
                if (float.TryParse(s, out f))
                {
                    _gameScene.Boat.Data.MaxForce = f;
                }
            }
            Close();
        }

        /// <summary>
        /// Resets the boat without any keyboard input: it clears linear and angular velocity, then
        /// replaces the whole world transform with one at (0, 5, 0) facing Vector3.Forward with Y
        /// up, and closes the popup.
        /// </summary>
        void e1_OnMenuItemSelecting(AnimatedTextButton text)
        {
            // The velocities are cleared along with the pose, so the boat does not keep its motion
            // from before the reset.
            _gameScene.Boat.LinearVelocity = Vector3.Zero;
            _gameScene.Boat.AngularVelocity = Vector3.Zero;
            // Replacing WorldTransform drops any earlier rotation too, not just the position.
            _gameScene.Boat.WorldTransform = Matrix.CreateWorld(new Vector3(0, 5, 0), Vector3.Forward, Vector3.Up);
            Close();
        }

        /// <summary>
        /// Back closes the popup and returns early, so the base scene does not also process that
        /// frame's input; any other input goes to the base handling.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            if (input.IsNewButtonPress(Buttons.Back))
            {
                Close();
                return;
            }
            base.HandleInput(input);
        }
    }
}
