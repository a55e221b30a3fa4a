/*
 * A list row button that draws its background and then a left-aligned text, a right-aligned text
 * and an icon, all placed along the row's rotated axis and animated with it. Build creates the
 * three child controls and hooks a listener for each into the inherited Animator. Initialize then
 * loads the font and icon texture for those children, so Build must come first. Both steps take
 * loading parameters from the scene, or from the owning container when the scene returns null.
 * Each Setup override adds the theme's settings for the children to the base animation, and every
 * Draw overload draws the background before the children.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft.UI.Theme;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.UI.Controls
{
	public class ListItem : AnimatedTextureButton, IXEntityFactory
	{
		#region Constants

		/// <summary>
		/// Inward distance from the row's left end to the icon anchor. Unlike the width, it is not
		/// multiplied by scale.
		/// </summary>
		private readonly float _marginIcon;

		private readonly float _marginLeft;

		private readonly float _marginRight;

		/// <summary>
		/// Fallback source of loading parameters; the constructors without an owner argument leave
		/// it null.
		/// </summary>
		private readonly XFrameContainer _owner;

		#endregion

		#region Properties

		public object Tag { get; set; }

		/// <summary>
		/// The setter pushes the colour into both texts only if they already exist, so it may be
		/// set before Build. The Setup methods also reuse it as the text animation colour.
		/// </summary>
		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				_textColor = value;
				if (_leftText != null) _leftText.Color = value;
				if (_rightText != null) _rightText.Color = value;
			}
		}

		/// <summary>
		/// This and the other content properties read children created in Build, so they only work
		/// after Build has run.
		/// </summary>
		public string LeftText
		{
			get { return _leftText.Text; }
			set { _leftText.Text = value; }
		}

		public string RightText
		{
			get { return _rightText.Text; }
			set { _rightText.Text = value; }
		}

		public Texture2D IconTexture
		{
			get { return _icon.Texture; }
			set { _icon.Texture = value; }
		}

		public SpriteFont Font
		{
			get { return _leftText.Font; }
			set
			{
				_leftText.Font = value;
				_rightText.Font = value;
			}
		}

		#endregion

		#region Fields

		protected XFrameTexture _icon;

		private XFrameControlAnimationListener _iconTextAnimationListener;

		protected XFrameText _leftText;

		private XFrameControlAnimationListener _leftTextAnimationListener;

		protected XFrameText _rightText;

		private XFrameControlAnimationListener _rightTextAnimationListener;

		private Color _textColor = Color.White;

		#endregion

		/// <summary>
		/// The four constructors differ only in whether owner is stored and whether
		/// appearanceOffset or 0 goes to the base.
		/// </summary>
		public ListItem(Vector2 position, Vector2 size, float marginLeft, float marginRight, float marginIcon, XFrameContainer owner)
			: base(position, size, 0)
		{
			PixelPerfect = true;
			_owner = owner;
			_marginIcon = marginIcon;
			_marginLeft = marginLeft;
			_marginRight = marginRight;

			SelectionAnimationStyle = AnimationStyle.QuickSelect;
			AppereanceAnimationStyle = AnimationStyle.SlideIn;
			DisappereanceAnimationStyle = AnimationStyle.SlideOut;
		}

		public ListItem(Vector2 position, Vector2 size, float marginLeft, float marginRight, float marginIcon)
			: base(position, size, 0)
		{
			PixelPerfect = true;
			_marginIcon = marginIcon;
			_marginLeft = marginLeft;
			_marginRight = marginRight;

			SelectionAnimationStyle = AnimationStyle.QuickSelect;
			AppereanceAnimationStyle = AnimationStyle.SlideIn;
			DisappereanceAnimationStyle = AnimationStyle.SlideOut;
		}

		public ListItem(Vector2 position, Vector2 size, float marginLeft, float marginRight, float marginIcon, XFrameContainer owner, float appearanceOffset)
			: base(position, size, appearanceOffset)
		{
			PixelPerfect = true;
			_owner = owner;
			_marginIcon = marginIcon;
			_marginLeft = marginLeft;
			_marginRight = marginRight;

			SelectionAnimationStyle = AnimationStyle.QuickSelect;
			AppereanceAnimationStyle = AnimationStyle.SlideIn;
			DisappereanceAnimationStyle = AnimationStyle.SlideOut;
		}

		public ListItem(Vector2 position, Vector2 size, float marginLeft, float marginRight, float marginIcon, float appearanceOffset)
			: base(position, size, appearanceOffset)
		{
			PixelPerfect = true;
			_marginIcon = marginIcon;
			_marginLeft = marginLeft;
			_marginRight = marginRight;

			SelectionAnimationStyle = AnimationStyle.QuickSelect;
			AppereanceAnimationStyle = AnimationStyle.SlideIn;
			DisappereanceAnimationStyle = AnimationStyle.SlideOut;
		}

		public override void Build(XScene scene)
		{
			base.Build(scene);
			// A null result from the scene falls through to the owner; this fallback needs one of
			// the constructors that store an owner.
			var parameters = (ListItemLoadingParameters)scene.GetLoadingParameters(this);
			if (parameters == null)
				parameters = (ListItemLoadingParameters)_owner.GetLoadingParameters(this);
			// Children start at their scale-1 positions, share the row's rotation and take a draw
			// index one above the row's.
			_leftText = new XFrameText(parameters.TextLeft, GetLeftTextPosition(1))
			{ Rotation = Rotation, DrawOderIndex = DrawOderIndex + 1, Alignment = XFrameAlignment.Left };
			_rightText = new XFrameText(parameters.TextRight, GetRightTextPosition(1))
			{ Rotation = Rotation, DrawOderIndex = DrawOderIndex + 1, Alignment = XFrameAlignment.Right };
			_icon =
				new XFrameTexture(GetIconPosition(1))
				{ Rotation = Rotation, DrawOderIndex = DrawOderIndex + 1 };

			// Registering each listener ties its child to animations that the row's Animator runs.
			// The Setup overrides then configure these same listeners.
			_leftTextAnimationListener = new XFrameControlAnimationListener(_leftText);
			Animator.AddListener(_leftTextAnimationListener);

			_rightTextAnimationListener = new XFrameControlAnimationListener(_rightText);
			Animator.AddListener(_rightTextAnimationListener);

			_iconTextAnimationListener = new XFrameControlAnimationListener(_icon);
			Animator.AddListener(_iconTextAnimationListener);

		}

		/// <summary>
		/// Texts animate with TextColor and the icon with white, toward positions computed at the
		/// current Scale.
		/// </summary>
		protected override void SetupSelectionAnimation()
		{
			base.SetupSelectionAnimation();
			Game.Theme.SetAnimationStyle(Animator, _leftTextAnimationListener, SelectionAnimationStyle,
										 AppereancePositionOffset, TextColor, GetLeftTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _rightTextAnimationListener, SelectionAnimationStyle,
										 AppereancePositionOffset, TextColor, GetRightTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _iconTextAnimationListener, SelectionAnimationStyle,
										 AppereancePositionOffset, Color.White, GetIconPosition(Scale));
		}

		protected override void SetupAppearAnimation()
		{
			base.SetupAppearAnimation();
			Game.Theme.SetAnimationStyle(Animator, _leftTextAnimationListener, AppereanceAnimationStyle,
										 AppereancePositionOffset, TextColor, GetLeftTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _rightTextAnimationListener, AppereanceAnimationStyle,
										 AppereancePositionOffset, TextColor, GetRightTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _iconTextAnimationListener, AppereanceAnimationStyle,
										 AppereancePositionOffset, Color.White, GetIconPosition(Scale));
		}

		protected override void SetupDisappearAnimation()
		{
			base.SetupDisappearAnimation();
			Game.Theme.SetAnimationStyle(Animator, _leftTextAnimationListener, DisappereanceAnimationStyle,
										 AppereancePositionOffset, TextColor, GetLeftTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _rightTextAnimationListener, DisappereanceAnimationStyle,
										 AppereancePositionOffset, TextColor, GetRightTextPosition(Scale));
			Game.Theme.SetAnimationStyle(Animator, _iconTextAnimationListener, DisappereanceAnimationStyle,
										 AppereancePositionOffset, Color.White, GetIconPosition(Scale));
		}

		/// <summary>
		/// Position minus the half width plus the margin, along the rotated axis. For example,
		/// Position (100,50), Size.X 200, scale 1, _marginLeft 10 and Rotation 0 give distance
		/// -(100-10) = -90, so the result is (10,50), 10 units inside the left end. With Rotation
		/// π/2 the same offset runs along Y.
		/// </summary>
		protected Vector2 GetLeftTextPosition(float scale)
		{
			Vector2 result = Position;
			float distance = (Size.X * scale / 2) - _marginLeft;
			distance *= -1;
			result += new Vector2((float)Math.Cos(Rotation), (float)Math.Sin(Rotation)) * distance;
			return result;
		}

		/// <summary>
		/// Mirror of the left text with a positive distance: the same numbers with _marginRight 10
		/// give (190,50), 10 units inside the right end.
		/// </summary>
		protected Vector2 GetRightTextPosition(float scale)
		{
			Vector2 result = Position;
			float distance = (Size.X * scale / 2) - _marginRight;
			result += new Vector2((float)Math.Cos((Rotation)), (float)Math.Sin(Rotation)) * distance;
			return result;
		}

		/// <summary>
		/// Measured from the left end like the left text, but with its own margin.
		/// </summary>
		protected Vector2 GetIconPosition(float scale)
		{
			Vector2 result = Position;
			float distance = (Size.X * scale / 2) - _marginIcon;
			distance *= -1;
			result += new Vector2((float)Math.Cos((Rotation)), (float)Math.Sin(Rotation)) * distance;
			return result;
		}

		public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			base.Initialize(scene, loadingParameters);
			try
			{
				// Same scene-then-owner lookup as in Build.
				var parameters = (ListItemLoadingParameters)scene.GetLoadingParameters(this);
				if (parameters == null)
					parameters = (ListItemLoadingParameters)_owner.GetLoadingParameters(this);
				// One font parameter object is shared by both texts. TextureName2 carries the icon
				// texture name that ListItemLoadingParameters passes as the base's second
				// argument.
				var textColoringParameters = new XSpriteBatchTextLoadingParameters(parameters.FontName);
				textColoringParameters.Initialize(scene);
				var textureLoadingParameters = new XTextureLoadingParameters(parameters.TextureName2);
				textureLoadingParameters.Initialize(scene);
				// A local map from each child to its own parameters, handed to each child's
				// Initialize.
				var ingameTextParameters = new Dictionary<IXEntity, IXLoadingParameters>();
				ingameTextParameters.Add(_leftText, textColoringParameters);
				ingameTextParameters.Add(_rightText, textColoringParameters);
				ingameTextParameters.Add(_icon, textureLoadingParameters);
				_leftText.Initialize(scene, ingameTextParameters);
				_rightText.Initialize(scene, ingameTextParameters);
				_icon.Initialize(scene, ingameTextParameters);
			}
			catch (Exception ex)
			{
				// Any failure in the block, such as a failed cast or load, is only written to the
				// console in red. Children not yet initialised when it is thrown are left that
				// way.
				XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
			}
			// Placed after the try block, so the default sound is assigned even when loading
			// fails. It is assigned only when no sound is set.
			if (SFX == null)
			{
				SFX = MenuBaseScreen.MenuSound01;
			}
		}

		/// <summary>
		/// All three overloads draw the background first, so the children appear over it.
		/// </summary>
		public override void Draw()
		{
			base.Draw();
			_leftText.Draw();
			_rightText.Draw();
			_icon.Draw();
		}

		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
			_leftText.Draw(gameTime);
			_rightText.Draw(gameTime);
			_icon.Draw(gameTime);
		}

		public override void Draw(Vector2 offset)
		{
			base.Draw(offset);
			_leftText.Draw(offset);
			_rightText.Draw(offset);
			_icon.Draw(offset);
		}
	}

	/// <summary>
	/// Row content for one ListItem. The base receives the background and icon texture names, and
	/// the font and both texts are kept here for Build and Initialize.
	/// </summary>
	public class ListItemLoadingParameters : XTextureLoadingParameters
	{
		public ListItemLoadingParameters(string backgroundTexture, string fontName, string textLeft,
										 string textRight, string iconTexture)
			: base(backgroundTexture, iconTexture)
		{
			FontName = fontName;
			TextLeft = textLeft;
			TextRight = textRight;
		}

		public string FontName { get; set; }

		public string TextLeft { get; set; }

		public string TextRight { get; set; }
	}
}
