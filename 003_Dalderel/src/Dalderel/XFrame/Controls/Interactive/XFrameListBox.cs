/*
 * Shows one item of a list as text over the control's texture and steps through the list with two
 * child arrow buttons, the right arrow being a flipped copy of the left. Setting ItemIndex is the
 * hub: it clamps the index, refreshes the text, enables or dims each arrow and starts the text
 * animation, and every arrow tap goes through it. The arrows sit along the control's rotation axis
 * and are re-placed whenever position, rotation, scale or the bounding box change. Items must be
 * added before Initialize, which selects index 0, and Update must run every frame for the
 * animations to move.
 */
namespace Dalderel.XFrame.Controls.Interactive
{
    using System;
    using System.Collections.Generic;
    using Dalderel.Animation.Animators;
    using Dalderel.Core;
    using Dalderel.Core.Interfaces;
    using Dalderel.Input;
    using Dalderel.LoadingParameters;
    using Dalderel.XFrame.Core;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents a List Box that allows selection between given items
    /// </summary>
    public class XFrameListBox : XFrameTextureButton, IXUpdateable
    {
        /// <summary>
        /// Additional text that is displayed above the ListBox
        /// </summary>
        private XFrameText _text = new XFrameText("no items");

        public event Core.XFrameControlTapped OnPreviousButtonTapped;
        public event Core.XFrameControlTapped OnNextButtonTapped;

        /// <summary>
        /// Holds all Items that are in the List Box
        /// </summary>
        private readonly List<object> _items = new List<object>();

        /// <summary>
        /// The arrows are hit-tested with their plain bounding boxes. The list box reads their
        /// InputActive and tests taps itself instead of calling their HandleInput, so the arrows'
        /// own events are not raised.
        /// </summary>
        private XFrameTextureButton _leftToggle = new XFrameTextureButton() { PixelPerfect = false };
        private XFrameTextureButton _rightToggle = new XFrameTextureButton() { SpriteEffects = SpriteEffects.FlipHorizontally, PixelPerfect = false };

        private XFrameControlAnimator _leftToogleSelectionAnimator;
        public XFrameControlAnimator LeftToogleSelectionAnimator { get { return _leftToogleSelectionAnimator; } }

        private XFrameControlAnimator _rightToogleSelectionAnimator;
        public XFrameControlAnimator RightToogleSelectionAnimator { get { return _rightToogleSelectionAnimator; } }

        private XFrameControlAnimator _textChangedAnimator;

        public XFrameControlAnimator TextChangedAnimator { get { return _textChangedAnimator; } }

        /// <summary>
        /// Index of current item
        /// </summary>
        private int _itemIndex;

        /// <summary>
        /// Read only when ItemIndex is set or an arrow is tapped, so changing it does not re-enable
        /// a dimmed arrow until the next selection.
        /// </summary>
        private bool _loop;

        public int UpdateOderIndex { get; set; }

        private bool _active = true;
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate { get; set; }

        public XFrameListBox() { Construct(); }

        public XFrameListBox(Vector2 position) : base(position) { Construct(); }

        public XFrameListBox(Vector2 position, Vector2 size) : base(position, size) { Construct(); }

        private void Construct()
        {
            // The list box itself uses the precise box in the inherited HandleInput, while the
            // arrows keep plain boxes.
            PixelPerfect = true;

            // When tapped, each arrow pops from 1.5 times its size back to normal scale over half
            // a second.
            _leftToogleSelectionAnimator = new XFrameControlAnimator(_leftToggle);
            _leftToogleSelectionAnimator.AnimateScale = true;
            _leftToogleSelectionAnimator.StartScale = 1.5f;
            _leftToogleSelectionAnimator.EndScale = 1f;
            _leftToogleSelectionAnimator.AnimationPositionExponent = 2f;
            _leftToogleSelectionAnimator.AnimationTime = TimeSpan.FromSeconds(0.5);

            _rightToogleSelectionAnimator = new XFrameControlAnimator(_rightToggle);
            _rightToogleSelectionAnimator.AnimateScale = true;
            _rightToogleSelectionAnimator.StartScale = 1.5f;
            _rightToogleSelectionAnimator.EndScale = 1f;
            _rightToogleSelectionAnimator.AnimationPositionExponent = 2f;
            _rightToogleSelectionAnimator.AnimationTime = TimeSpan.FromSeconds(0.5);

            _textChangedAnimator = new XFrameControlAnimator(_text);
            // EndColor copies FontColor as it is at construction; setting FontColor later does not
            // change where the fade ends.
            _textChangedAnimator.StartColor = Color.Transparent;
            _textChangedAnimator.EndColor = FontColor;
            _textChangedAnimator.AnimateColor = true;

            _textChangedAnimator.AnimateScale = true;
            // On each selection the text grows from near zero to full size while it fades in from
            // transparent.
            _textChangedAnimator.StartScale = 0.001f;
            _textChangedAnimator.EndScale = 1f;
            _textChangedAnimator.AnimationPositionExponent = 1f / 3f;
            _textChangedAnimator.AnimationTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Returns wether an item is available in this List Box
        /// </summary>
        /// <param name="item">item to be checked</param>
        /// <returns>is item contained</returns>
        public bool ContainsItem(object item) { return _items.Contains(item); }

        /// <summary>
        /// Adds a new item to the list Box
        /// </summary>
        /// <param name="item">item to be added</param>
        public void Add(object item)
        {
            // Items already present by Equals are ignored, so each item appears once; the index
            // and the shown text are not refreshed here.
            if (!ContainsItem(item))
            {
                _items.Add(item);
            }
        }

        /// <summary>
        /// Removes an item from the list box
        /// </summary>
        /// <param name="item"></param>
        public void Remove(object item)
        {
            // ItemIndex is left unchanged; set it again to refresh the text and the arrows.
            if (ContainsItem(item))
            {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Matches by reference with ==; when no stored item is that same object, defaultIndex is
        /// used, and it is still clamped by ItemIndex.
        /// </summary>
        public void SetItem(object item, int defaultIndex)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i] == item)
                {
                    ItemIndex = i;
                    return;
                }
            }

            ItemIndex = defaultIndex;
        }

        /// <summary>
        /// Gets the Current Item
        /// </summary>
        public object SelectedItem
        {
            // Indexes the list directly, so it needs at least one item.
            get { return _items[ItemIndex]; }
            set
            {
                // A new value is appended first, then found by Equals and selected.
                if (!ContainsItem(value)) { Add(value); }

                for (int i = 0; i < _items.Count; i++)
                {
                    if (Equals(_items[i], value))
                    {
                        ItemIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets / Sets teh current indexed item
        /// </summary>
        public int ItemIndex
        {
            get { return _itemIndex; }
            set
            {
                // The clamp holds out-of-range values at the ends: with three items, 5 becomes 2
                // and -1 becomes 0. Without Loop, this clamp is what stops stepping at the first
                // and last item.
                _itemIndex = (int)MathHelper.Clamp(value, 0, _items.Count - 1);
                _text.Text = SelectedItem.ToString();

                // An arrow stays live when Loop is on or a neighbour exists. With three items at
                // index 2 and no Loop, the left arrow is live, and the right arrow is dimmed to
                // quarter white and its taps are ignored.
                _leftToggle.InputActive = Loop || ItemIndex >= 1;
                _leftToggle.Color = _leftToggle.InputActive ? Color.White : Color.White * 0.25f;
                _rightToggle.InputActive = Loop || ItemIndex <= _items.Count - 2;
                _rightToggle.Color = _rightToggle.InputActive ? Color.White : Color.White * 0.25f;

                LeftToogleSelectionAnimator.EndColor = _leftToggle.Color;
                RightToogleSelectionAnimator.EndColor = _rightToggle.Color;

                // Runs on every set, including the first selection in Initialize and re-selecting
                // the same index.
                _textChangedAnimator.Activate();
            }
        }

        public bool Loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        /// <summary>
        /// Gets / Sets the color of the displayed item
        /// </summary>
        public Color FontColor
        {
            get { return _text.Color; }
            set { _text.Color = value; }
        }

        public SpriteFont Font
        {
            get { return _text.Font; }
            set { _text.Font = value; }
        }

        public override Vector2 Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;
                _text.Position = Position + new Vector2(0, 5);

                _rightToggle.Position = Position + _toggleOffsetRight;
                _leftToggle.Position = Position + _toggleOffsetLeft;

                // The boxes are rebuilt so taps are tested where the arrows now are.
                _rightToggle.UpdateBoundingBox();
                _leftToggle.UpdateBoundingBox();
            }
        }
        private Vector2 _toggleOffsetRight = Vector2.Zero;
        private Vector2 _toggleOffsetLeft = Vector2.Zero;

        private void BuildToggleOffset()
        {
            // Returns until both arrow textures are loaded in Initialize; the offsets stay zero
            // until then.
            if (_leftToggle.Texture == null || _rightToggle.Texture == null) { return; }

            // Each arrow sits along the rotation direction, at half the box width minus its
            // unscaled texture width and TogglePadding. With rotation 0, width 300, texture width
            // 40 and padding 10, 150 - 40 - 10 = 100, so the right arrow is at (100, 0) and the
            // left at (-100, 0); at rotation π/2 the right arrow is at (0, 100).
            _toggleOffsetRight = new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) * (BoundingBox.Width / 2 - _rightToggle.Texture.Width - TogglePadding);
            _toggleOffsetLeft = new Vector2(-(float)Math.Cos(Rotation), -(float)Math.Sin(Rotation)) * (BoundingBox.Width / 2 - _leftToggle.Texture.Width - TogglePadding);

            _rightToggle.Position = Position + _toggleOffsetRight;
            _leftToggle.Position = Position + _toggleOffsetLeft;

            _rightToggle.UpdateBoundingBox();
            _leftToggle.UpdateBoundingBox();
        }

        private int _togglePadding;
        public int TogglePadding { get { return _togglePadding; } set { _togglePadding = value; BuildToggleOffset(); } }

        public override float Rotation
        {
            get { return base.Rotation; }
            set
            {
                // The children take the same rotation, and the offsets are recomputed because they
                // depend on it.
                base.Rotation = value;
                _text.Rotation = Rotation;
                _rightToggle.Rotation = Rotation;
                _leftToggle.Rotation = Rotation;

                BuildToggleOffset();
            }
        }

        public override float Scale
        {
            get { return base.Scale; }
            set
            {
                base.Scale = value;
                _text.Scale = Scale;
                _rightToggle.Scale = Scale;
                _leftToggle.Scale = Scale;

                BuildToggleOffset();
            }
        }

        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);

            // A copy is used so that entries for the child controls never reach the caller's
            // dictionary.
            Dictionary<IXEntity, IXLoadingParameters> deepClone = new Dictionary<IXEntity, IXLoadingParameters>();
            foreach (KeyValuePair<IXEntity, IXLoadingParameters> l in loadingParameters)
            {
                deepClone.Add(l.Key, l.Value);
            }

            // The text child loads with the list box's own parameters.
            if (loadingParameters.ContainsKey(this)) { deepClone.Add(_text, loadingParameters[this]); }

            // With list-box parameters, one texture parameter object for ToggleTextureName is
            // initialized once and shared by both arrows.
            if (loadingParameters.ContainsKey(this) && loadingParameters[this] is XFrameSpriteBatchListBoxLoadingParameters)
            {
                XTextureLoadingParameters toggleTextureLoadingParameters = new XTextureLoadingParameters(((XFrameSpriteBatchListBoxLoadingParameters)loadingParameters[this]).ToggleTextureName);
                toggleTextureLoadingParameters.Initialize(scene);
                deepClone.Add(_leftToggle, toggleTextureLoadingParameters);
                deepClone.Add(_rightToggle, toggleTextureLoadingParameters);
            }

            _text.Initialize(scene, deepClone);
            _text.Rotation = Rotation;
            _text.Scale = Scale;
            _text.Position = Position;
            _text.Scene = scene;

            _leftToggle.Initialize(scene, deepClone);
            _leftToggle.Rotation = Rotation;
            _leftToggle.Scale = Scale;
            // The arrows start at Position and are moved out by BuildToggleOffset once their
            // textures exist.
            _leftToggle.Position = Position;
            _leftToggle.Scene = scene;

            _rightToggle.Initialize(scene, deepClone);
            _rightToggle.Rotation = Rotation;
            _rightToggle.Scale = Scale;
            _rightToggle.Position = Position;
            _rightToggle.Scene = scene;

            BuildToggleOffset();
            // Selects the first item, so at least one item must already be added; this also sets
            // the arrows' state and starts the text animation.
            ItemIndex = 0;
        }

        private void ToogleLeft()
        {
            if (Loop)
            {
                // With Loop, the first item wraps to the last: with three items, index 0 goes to
                // 2. Without Loop, the decrement is clamped.
                if (ItemIndex == 0) { ItemIndex = _items.Count - 1; }
                else { ItemIndex -= 1; }
            }
            else
            {
                ItemIndex -= 1;
            }

            // The animation and the event run after the index change, so handlers see the new
            // SelectedItem.
            _leftToogleSelectionAnimator.Activate();

            if (OnPreviousButtonTapped != null)
            { OnPreviousButtonTapped(this); }
        }

        private void ToggleRight()
        {
            if (Loop)
            {
                // With Loop, the last item wraps to 0; otherwise the increment is clamped at the
                // end.
                if (ItemIndex == _items.Count - 1) { ItemIndex = 0; }
                else { ItemIndex += 1; }
            }
            else
            {
                ItemIndex += 1;
            }

            _rightToogleSelectionAnimator.Activate();

            if (OnNextButtonTapped != null)
            { OnNextButtonTapped(this); }
        }

        public override bool HandleInput(XInputState input)
        {
            // The arrows are tested before the list box itself, and only when live. A tap on an
            // arrow returns false, so other controls still get this frame's input.
            if (_leftToggle.InputActive && input.IsAreaTapped(_leftToggle.BoundingBox))
            {
                ToogleLeft();
                return false;
            }

            if (_rightToggle.InputActive && input.IsAreaTapped(_rightToggle.BoundingBox))
            {
                ToggleRight();
                return false;
            }

            // Otherwise the inherited press, tap and release handling runs against the precise
            // box.
            return base.HandleInput(input);
        }

        public override bool HandleInput(XInputState input, Vector2 offset)
        {
            if (_leftToggle.InputActive && input.IsAreaTapped(_leftToggle.BoundingBox, offset))
            {
                ToogleLeft();
                return false;
            }

            if (_rightToggle.InputActive && input.IsAreaTapped(_rightToggle.BoundingBox, offset))
            {
                ToggleRight();
                return false;
            }

            return base.HandleInput(input, offset);
        }

        public override void UpdateBoundingBox()
        {
            base.UpdateBoundingBox();
            // The offsets depend on the box width, so the arrows are re-placed after every box
            // change.
            BuildToggleOffset();
        }

        /// <summary>
        /// The text and the arrows are drawn after the box, in the same order in all three
        /// overloads.
        /// </summary>
        public override void Draw() { base.Draw(); _text.Draw(); _leftToggle.Draw(); _rightToggle.Draw(); }

        public override void Draw(GameTime gameTime) { base.Draw(gameTime); _text.Draw(gameTime); _leftToggle.Draw(gameTime); _rightToggle.Draw(gameTime); }

        public override void Draw(Vector2 offset) { base.Draw(offset); _text.Draw(offset); _leftToggle.Draw(offset); _rightToggle.Draw(offset); }

        #region XUpdateable Members

        public void Update(GameTime gameTime)
        {
            // Only running animators are advanced; if this is not called each frame, the arrow and
            // text animations stay frozen.
            if (_leftToogleSelectionAnimator.Active)
            {
                _leftToogleSelectionAnimator.Update(gameTime);
            }

            if (_rightToogleSelectionAnimator.Active)
            {
                _rightToogleSelectionAnimator.Update(gameTime);
            }

            if (_textChangedAnimator.Active)
            {
                _textChangedAnimator.Update(gameTime);
            }
        }

        #endregion
    }
}
