/*
 * Builds and runs the skin picker for one boat: each skin item under the boat's store entry gets a
 * row in a vertical scroll panel, with the boat model rendered beside the list. Each row's
 * controls are kept in a SkinContainer, and every refresh rewrites their text and colour from the
 * player profile and the boat's active skin index. Tapping a row either makes an unlocked skin
 * active (saved to the profile and applied to the model) or opens a purchase popup. When the popup
 * closes, the same check runs and the rows are refreshed. The model's texture is applied in
 * SetModel, once the scene is initialized and after each skin change.
 */
using System;
using System.Collections.Generic;
using BEPUphysics;
using Dalderel;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Entities;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls.Interactive;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.UI;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.XFrame.Core;
using Microsoft.Xna.Framework.Input;
using Dalderel.Camera;
using Dalderel.LoadingParameters;

namespace ProSpeed_Wavecraft.Screens
{
    /// <summary>
    /// Holds the controls of one skin row together with its store item. It is a struct, but its
    /// members are references, so copies kept in the list still change the same on-screen controls.
    /// </summary>
    public struct SkinContainer
    {
        public XFrameText NameText { get; set; }
        public XFrameText DescriptionText { get; set; }
        public XFrameTextureButton Background { get; set; }
        public XFrameControlAnimator BackgroundAnimator { get; set; }
        public XFrameTexture Icon { get; set; }
        public GameItem GameItem { get; set; }

        /// <summary>
        /// Shows a row as active, available or purchasable. Active needs the item to be unlocked
        /// and its ID to sit at the boat's current SkinIndex in SkinItemIDs.
        /// </summary>
        public void Update(BoatData boatData)
        {
            if (Profile.GetProfile().IsItemUnlocked(GameItem.ID))
            {
                for (int i = 0; i < boatData.SkinItemIDs.Length; i++)
                {
                    var id = boatData.SkinItemIDs[i];
                    // Checking the position as well as the ID means that an ID listed more than
                    // once is shown as active only at the index actually selected.
                    if (id == GameItem.ID && i == boatData.SkinIndex)
                    {
                        DescriptionText.Text = Strings.active;
                        NameText.Color = Game.Theme.HighlightColor;
                        Icon.Color = NameText.Color;
                        return;
                    }
                }

                DescriptionText.Text = Strings.available;
                NameText.Color = Color.White;
                Icon.Color = NameText.Color;
            }
            else
            {
                // Builds the price line from the purchase_for string, the item's Cost and the
                // CREDITS_LOWER_CASE string, separated by spaces.
                DescriptionText.Text = Strings.purchase_for + " " + GameItem.Cost + " " + Strings.CREDITS_LOWER_CASE;
                NameText.Color = Color.White;
                Icon.Color = NameText.Color;
            }
        }

        /// <summary>
        /// Unlike the overload above, this does not look at the active skin: every unlocked item is
        /// highlighted and shown as available.
        /// </summary>
        public void Update()
        {
            if (Profile.GetProfile().IsItemUnlocked(GameItem.ID))
            {
                DescriptionText.Text = Strings.available;
                NameText.Color = Game.Theme.HighlightColor;
                Icon.Color = NameText.Color;
            }
            else
            {
                DescriptionText.Text = Strings.purchase_for + " " + GameItem.Cost + " " + Strings.CREDITS_LOWER_CASE;
                NameText.Color = Color.White;
                Icon.Color = NameText.Color;
            }
        }
    }

    public class BoatSkinScreen : MenuBaseScreen
    {
        /// <summary>
        /// Holds struct copies, so every container must be filled in before it is added, because
        /// later changes to a local copy would not reach the list.
        /// </summary>
        readonly List<SkinContainer> _gameItemContainers = new List<SkinContainer>();
        private readonly BoatData _boatData;
        private readonly XModel _model;
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly TrackData _trackData;

        public BoatSkinScreen(TrackData trackData, BoatData boatData)
            : base(boatData.Name, true)
        {
            _trackData = trackData;
            _boatData = boatData;

            _scrollPanel = new XFrameScrollPanel {ScrollbarColor = Game.Theme.FordergroundColor*0.65f, DrawOderIndex = 30};
            Add(_scrollPanel,
                new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));


            // Vertical position of the current row's centre; it advances only when a skin row is
            // added.
            var y = 153f;

            for (int i = 0; i < Store.GetStore().GetAllChildItems(boatData.ItemID).Count; i++)
            {
                var gameItem = Store.GetStore().GetAllChildItems(boatData.ItemID)[i];

                if (gameItem.Type == GameItemType.Skin)
                {
                    var gmc = new SkinContainer {GameItem = gameItem};


                    // Row background at (400, y) with size 820x84. Its colour alternates by the
                    // parity of i, which counts every child item, skins or not.
                    gmc.Background = new XFrameTextureButton(new Vector2(400, y), new Vector2(820, 84))
                    {
                        Rotation = Rotation,
                        DrawOderIndex = -100,
                        InputUpdateOderIndex = 100, Color = i % 2 == 0 ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2,
                        PixelPerfect = true
                    };
                    _scrollPanel.Add(gmc.Background, new XTextureLoadingParameters("UI//ListItem"));
                    gmc.Background.OnTapped += GameItem_Background_OnTapped;

                    gmc.BackgroundAnimator = new XFrameControlAnimator(gmc.Background);
                    Game.Theme.SetAnimationStyle(gmc.BackgroundAnimator, AnimationStyle.QuickSelect);
                    Add(gmc.BackgroundAnimator);


                    // Icon, name and description sit at 0.0525, 0.105 and 0.1575 of the way from
                    // P1 to P2, shifted down by the row's y. The name sits 15 above and the
                    // description 15 below the row centre.
                    gmc.Icon = new XFrameTexture(Vector2.Lerp(Game.P1 + new Vector2(0, y), Game.P2 + new Vector2(0, y), 0.0525f))
                        {
                            Rotation = Rotation
                        };
                    _scrollPanel.Add(gmc.Icon, new XTextureLoadingParameters(gameItem.IconTextureName));


                    var name = gameItem.Name;
                    // Removes the boat's name from the item name, so an item named "Falcon Red" on
                    // a boat named "Falcon" is shown as " Red".
                    name = name.Replace(boatData.Name, "");
                    gmc.NameText = new XFrameText(name, Vector2.Lerp(Game.P1 + new Vector2(0, y - 15), Game.P2 + new Vector2(0, y - 15), 0.105f))
                        {
                            Alignment = Dalderel.XFrame.Helper.XFrameAlignment.CenterLeft,
                            Rotation = Rotation
                        };
                    _scrollPanel.Add(gmc.NameText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

                    gmc.DescriptionText = new XFrameText("-", Vector2.Lerp(Game.P1 + new Vector2(0, y + 15), Game.P2 + new Vector2(0, y + 15), 0.1575f))
                        {
                            Alignment = Dalderel.XFrame.Helper.XFrameAlignment.CenterLeft,
                            Rotation = Rotation,
                            Color = Color.White*0.85f
                        };
                    _scrollPanel.Add(gmc.DescriptionText, new XSpriteBatchTextLoadingParameters("welmevia//menufont"));

                    // Added only after every property has been set.
                    _gameItemContainers.Add(gmc);


                    // The model, its animator and the render-state guards are created only for the
                    // first skin found. A boat with no skins has no model, and SetModel then does
                    // nothing.
                    if (_model == null)
                    {
                        _model = new XModel { DrawOderIndex = 50 };
                        Add(_model, new XModelLoadingParameters(_boatData.ModelName));

                        Add(new ModelAnimator(_model)
                        {
                            Translation = Matrix.CreateTranslation(new Vector3(5, 0, 0))
                        });

                        // The two guards bracket the model's draw index of 50 (40 before, 60
                        // after); the later one sets alpha blending.
                        Add(new XRenderStateGuard { DrawOderIndex = 40 });
                        Add(new XRenderStateGuard { DrawOderIndex = 60, BlendState = BlendState.AlphaBlend });
                    }

                    // Rows are 84 tall and spaced by 85, so three skins are centred at 153, 238
                    // and 323, and y ends at 408.
                    y += 85;
                }
            }
            {
                // Checked before the placeholder is added, so the count reflects skin rows only.
                if (_scrollPanel.ItemCount == 0)
                {
                    var text = new XFrameText(Strings.no_items_available, new Vector2(400, 240))
                    {
                        Rotation = Rotation
                    };

                    Add(text, new XSpriteBatchTextLoadingParameters("ui//minifont"));
                }


                y += 20;
                // A zero-width placeholder that stretches the scrollable height. With three skins,
                // y = 408 + 20 = 428 and its height is 491.
                _scrollPanel.Add(new Dalderel.XFrame.Controls.XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));

                var back = new MenuLineItem(Strings.BACK, -2) {Rotation = Rotation};
                back.OnSelected += back_OnSelected;
                Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                AddMenuLineItem(back);

                OnSceneInitialized += TuneScreen_OnSceneInitialized;
            }
        }

        /// <summary>
        /// Applies a lit, textured effect with the active skin when the boat's own item is
        /// unlocked; otherwise it applies a plain effect with a black diffuse colour.
        /// </summary>
        void SetModel()
        {
            if (_model == null)
                return;

            if (Profile.GetProfile().IsItemUnlocked(_boatData.ItemID))
            {
                var effect = new BasicEffect(Game.GraphicsDevice)
                {
                    SpecularPower = _boatData.SpecularExponent,
                    PreferPerPixelLighting = Settings.GetSettings().VideoSettings.PerPixelLighting,
                    Texture = Content.Load<Texture2D>(_boatData.SkinNames[_boatData.SkinIndex]),
                    TextureEnabled = true,
                };
                effect.EnableDefaultLighting();
                effect.DiffuseColor = new Vector3(1);

                Tools.SetEffect(_model.Model, effect);
            }
            else
            {
                var effect = new BasicEffect(Game.GraphicsDevice);
                effect.DiffuseColor = new Vector3(0);
                Tools.SetEffect(_model.Model, effect);
            }
        }

        void back_OnSelected(AnimatedTextButton button)
        {
            CloseAndLoadPreviousScreens();
        }

        /// <summary>
        /// The Back button closes this screen, and input is still passed on to the base screen.
        /// </summary>
        public override void HandleInput(Dalderel.Input.XInputState input)
        {
            if (input.IsNewButtonPress(Buttons.Back))
            {
                CloseAndLoadPreviousScreens();
            }

            base.HandleInput(input);
        }

        public void CloseAndLoadPreviousScreens()
        {
            this.Close();
        }

        /// <summary>
        /// Finds the row whose background was tapped; the break after handling it stops at the
        /// first match.
        /// </summary>
        void GameItem_Background_OnTapped(IXFrameInteractiveControl sender)
        {
            foreach (var i1 in _gameItemContainers)
            {
                if (i1.Background == sender)
                {
                    i1.BackgroundAnimator.Activate();

                    if (Profile.GetProfile().IsItemUnlocked(i1.GameItem.ID))
                    {
                        // Takes the first position of the tapped ID in SkinItemIDs. That position
                        // becomes SkinIndex and is stored in BoatActiveSkins under the boat's
                        // ItemID, and the profile is serialized before the model is re-skinned.
                        for (int i = 0; i < _boatData.SkinItemIDs.Length; i++)
                        {
                            var id = _boatData.SkinItemIDs[i];
                            if (id == i1.GameItem.ID)
                            {
                                _boatData.SkinIndex = i;
                                Profile.GetProfile().BoatActiveSkins[_boatData.ItemID] = i;
                                Profile.GetProfile().Serialize();
                                SetModel();
                                break;
                            }
                        }

                        // Refreshes every row, so the previously active one drops back to
                        // "available".
                        UpdateGameItemContainers();
                    }
                    else
                    {
                        // A locked skin opens a purchase popup; the result is handled when that
                        // popup finishes closing.
                        var text = Content.Load<SpriteFont>("UI//MiniFont");
                        var purchaseScreen = new PopupPurchaseScreen(Content, i1.GameItem, text);
                        purchaseScreen.OnScreenFinishedClosing += purchaseScreen_OnScreenFinishedClosing;
                        Game.AddScreen(purchaseScreen);

                    }
                    break;
                }
            }
        }

        /// <summary>
        /// If the purchase unlocked the item, it is made active in the same way as a tap. The rows
        /// are refreshed either way.
        /// </summary>
        void purchaseScreen_OnScreenFinishedClosing(Dalderel.ScreenManagement.XGameScreen screen)
        {
            if (Profile.GetProfile().IsItemUnlocked((screen as PopupPurchaseScreen).GameItem.ID))
            {
                for (int i = 0; i < _boatData.SkinItemIDs.Length; i++)
                {
                    var id = _boatData.SkinItemIDs[i];
                    if (id == (screen as PopupPurchaseScreen).GameItem.ID)
                    {
                        _boatData.SkinIndex = i;
                        Profile.GetProfile().BoatActiveSkins[_boatData.ItemID] = i;
                        Profile.GetProfile().Serialize();
                        SetModel();
                        break;
                    }
                }
            }

            UpdateGameItemContainers();
        }

        void TuneScreen_OnSceneInitialized(XScene scene)
        {
            _scrollPanel.ScrollHorizontal = false;

            SetModel();

            ((XTargetCamera) Camera).Position = new Vector3(0, 5, 10);

            foreach (var gmc in _gameItemContainers)
            {
                InitialProperties.Remove(gmc.Background);
                InitialProperties.Remove(gmc.DescriptionText);
                InitialProperties.Remove(gmc.Icon);
                InitialProperties.Remove(gmc.NameText);
            }

            UpdateGameItemContainers();
        }

        void UpdateGameItemContainers()
        {
            foreach (var i1 in _gameItemContainers)
            {
                i1.Update(_boatData);
            }
        }

        /// <summary>
        /// Loads every skin texture during screen load, so SetModel's later loads by the same names
        /// are not the first ones.
        /// </summary>
        public override void Load()
        {
            base.Load();
            foreach (var s in _boatData.SkinNames)
            {
                Content.Load<Texture2D>(s);
            }
        }
    }
}
