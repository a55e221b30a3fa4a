/*
 * Shows the JetMax boat model under an environment map made from the skybox of the third track,
 * along with a switch that picks between two ways of inspecting it. When the switch is on, each
 * Update copies the arcball's rotation into the model's world matrix. When it is off, free-drag
 * gestures orbit the camera around the model by yaw and pitch. A cube render target draws the
 * skybox, and once the scene is initialized an EnvironmentMapEffect using that cube is put on the
 * model. Pressing Back loads MainScreen.
 */
namespace ProSpeed_Wavecraft.Screens.test
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
    using Dalderel.Core;
    using Dalderel.Core.Camera;
    using Dalderel.Core.Debug;
    using Dalderel.Entities;
    using Dalderel.Input;
    using Dalderel.LoadingParameters;
    using Dalderel.ScreenManagement;
    using Dalderel.XFrame.Controls.Interactive;

    public class DEVenvTest : XScene
    {
        private readonly XArcball _arcball;
        private readonly XSmartCamera _camera;
        private readonly XSingleUseRenderTargetCube _eRenderer;
        private readonly XModel _model1;
        private readonly XSkyBox _skyBox;
        private readonly XFrameAnimatedSwitch _switch;
        /// <summary>
        /// Pitch is in degrees, starts at 45 and is clamped to [-89, 89] on drag, so the camera
        /// stays short of straight up or down.
        /// </summary>
        private float _pitch = 45.0f;
        private float _pitchSpringForce;
        private float _yaw;
        private float _yawSpringForce;

        public DEVenvTest()
            : base(ProSpeed_Wavecraft.Game.GameContent)
        {
            _switch = new XFrameAnimatedSwitch(new Vector2(100, 50), true) { InputUpdateOderIndex = -1000 };

            Add(_switch, new XTextureLoadingParameters("UI//switch", "UI//toggle"));

            // The arcball covers the whole 800 by 480 area but starts inactive.
            _arcball = new XArcball(0, 0, 800, 480) { Active = false };
            Add(_arcball);

            Add(new XDevelopementEnvironmentRenderer(new Vector2(10, 240)));

            // Index 2 requires at least three entries in Constants.GetAllTracks().
            TrackData td = Constants.GetAllTracks()[2];
            _skyBox = new XSkyBox { DrawOderIndex = -1000 };
            Add(_skyBox, new XSkyBoxLoadingParameters(td.SkyBoxTextureNameZNegative, td.SkyBoxTextureNameZPositive,
                                                      td.SkyBoxTextureNameXNegative, td.SkyBoxTextureNameXPositive,
                                                      td.SkyBoxTextureNameYPositive, td.SkyBoxTextureNameYNegative)
                                        {
                                            LevelOfDetail = 0
                                        });
            Add(new XRenderStateGuard());

            _model1 = new XModel();
            Add(_model1, new XModelLoadingParameters("Boats//JetMax"));

            // The cube target sits at the origin and draws only the skybox added to it, with 512
            // passed as its loading parameter. Its result becomes the model's environment map.
            _eRenderer = new XSingleUseRenderTargetCube(Vector3.Zero);
            _eRenderer.Add(_skyBox);
            Add(_eRenderer, new XRenderTargetCubeLoadingParameters(512));


            // The camera chases the model in Observer mode. The length of DesiredPositionOffset
            // (5) is the orbit radius that the drag handler keeps when it changes the direction.
            _camera = new XSmartCamera
                          {
                              NearPlane = 1.0f,
                              FarPlane = 650.0f,
                              ChaseEntity = _model1,
                              Mode = XSmartCameraMode.Observer,
                              Position = new Vector3(0, 0, 10),
                              DesiredPositionOffset = new Vector3(0, 0, 5),
                              Target = Vector3.Zero
                          };

            Add(_camera);

            Camera = _camera;

            OnSceneInitialized += DEVenvTest_OnSceneInitialized;
        }

        /// <summary>
        /// Builds the effect once the scene's game and graphics device are available. A 1x1 white
        /// base texture leaves the model's color to lighting and the environment map. FresnelFactor
        /// 0 makes the reflection strength independent of viewing angle.
        /// </summary>
        private void DEVenvTest_OnSceneInitialized(XScene scene)
        {
            var envMapEffect = new EnvironmentMapEffect(((XGameScreen)scene).Game.GraphicsDevice);
            envMapEffect.EnableDefaultLighting();
            envMapEffect.Texture = new Texture2D(((XGameScreen)scene).Game.GraphicsDevice, 1, 1);
            var colors1D = new[] { Color.White };
            envMapEffect.Texture.SetData(colors1D);
            envMapEffect.FresnelFactor = 0.0f;
            envMapEffect.EnvironmentMap = (TextureCube)_eRenderer.RenderTarget;
            _model1.SetEffect(envMapEffect);
            // FreeDrag is added to the enabled gestures so that HandleInput receives drag samples.
            EnabledGestures |= GestureType.FreeDrag;
        }

        public override void Update(GameTime gameTime)
        {
            // When the switch is off, the model keeps its last world matrix while drags move the
            // camera instead.
            if (_switch.State)
            {
                _model1.World = _arcball.GetCurrentRotationMatrix();
            }

            base.Update(gameTime);
        }

        public override void HandleInput(XInputState input)
        {
            // Loading MainScreen does not return early, so the rest of the input is still
            // processed this frame.
            if (input.IsNewButtonPress(Buttons.Back))
            {
                LoadingScreen.Load(Game, true, new[] { new InstanceParameters { Type = typeof(MainScreen) } });
            }
            if (!_switch.State)
            {
                foreach (GestureSample gesture in input.Gestures)
                {
                    switch (gesture.GestureType)
                    {
                        case GestureType.FreeDrag:
                            // Subtracting Delta.X * -0.5 adds half the horizontal drag in degrees.
                            // For example, a 20-unit drag to the right raises yaw by 10°.
                            _yaw -= gesture.Delta.X*-0.5f;
                            // Vertical drag adds one degree per unit. From 45, a drag of 60 gives
                            // 105, which is clamped to 89.
                            _pitch = MathHelper.Clamp(_pitch + gesture.Delta.Y, -89.0f, 89.0f);
                            // The direction is rebuilt from (0,0,1) on every drag, so only the
                            // accumulated yaw and pitch matter and earlier offsets leave no drift.
                            Vector3 offset = new Vector3(0, 0, 1);
                            offset = Vector3.Normalize(Vector3.Transform(offset,
                                                                         Matrix.CreateRotationY(
                                                                             MathHelper.ToRadians(_yaw))));
                            // Crossing the yawed horizontal direction with Up gives a horizontal
                            // axis at right angles to it, which is the axis for the pitch tilt.
                            var axisOfRotation = Vector3.Cross(offset, Vector3.Up);
                            // The tilted result is a unit vector. Multiplying it by the current
                            // offset length keeps the orbit radius at 5, and
                            // SetDesiredPositionDirectly then applies the new position.
                            offset = Vector3.Normalize(Vector3.Transform(offset,
                                                                         Matrix.CreateFromAxisAngle(axisOfRotation,
                                                                                                    MathHelper.ToRadians
                                                                                                        (_pitch))));
                            ((XSmartCamera) Camera).DesiredPositionOffset = offset*((XSmartCamera) Camera).DesiredPositionOffset.Length();

                            ((XSmartCamera) Camera).SetDesiredPositionDirectly();
                            _yawSpringForce = gesture.Delta.X;
                            _pitchSpringForce = gesture.Delta.Y;
                            // Returning at the first FreeDrag sample skips any remaining samples
                            // and base.HandleInput for this frame.
                            return;
                    }
                }
            }

            base.HandleInput(input);
        }
    }
}
