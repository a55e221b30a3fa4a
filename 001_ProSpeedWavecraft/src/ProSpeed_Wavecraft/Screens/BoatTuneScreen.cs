/*
 * Builds and runs the upgrade-fitting screen for one boat. The constructor lays out five upgrade
 * slots along the menu line, each with a fly-in appearance animation, and a vertical scroll list
 * with one row per upgrade item that the store lists under the boat. Taps on slots, rows and info
 * buttons open message or purchase screens. Their close callbacks change the boat's active
 * upgrades or the unlocked slot count, then redraw through UpdateSlots and
 * UpdateGameItemContainers. The scene-initialized handler runs both refreshes once, after it
 * removes the created controls from InitialProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.Screens
{
	public class BoatTuneScreen : MenuBaseScreen
	{
		/// <summary>
		/// Holds the boat whose upgrades this screen activates and deactivates; UpdateSlots and
		/// each row's Update read its state.
		/// </summary>
		private readonly BoatData _boatData;
		/// <summary>
		/// Holds one entry per upgrade row. Tap handlers scan it and compare controls to find the
		/// row whose button raised the event.
		/// </summary>
		private readonly List<GameItemContainer> _gameItemContainers = new List<GameItemContainer>();

		/// <summary>
		/// Keyed by each slot's background button, which is the control passed as sender to
		/// Slot_Background_OnTapped, so the tapped slot can be matched.
		/// </summary>
		private readonly Dictionary<XFrameTextureButton, SlotButton> _slotButtons =
			new Dictionary<XFrameTextureButton, SlotButton>();

		private readonly XFrameScrollPanel _scrollPanel;
		private readonly TrackData _trackData;

		/// <summary>
		/// A single animator shared by all slots; a tap re-points its Control at the tapped slot
		/// before activating it.
		/// </summary>
		private readonly XFrameControlAnimator _slotButtonSelectionAnimator;

		public BoatTuneScreen(TrackData trackData, BoatData boatData)
			: base(boatData.Name, false)
		{
			_trackData = trackData;
			_boatData = boatData;

			//Add slot buttons 
			Vector2[] positions = new Vector2[]
			                      	{
										Vector2.Lerp(MenuLineLeft, MenuLineRight, 50f / 160f), 
										Vector2.Lerp(MenuLineLeft, MenuLineRight, 65f / 160f), 
			                      		Vector2.Lerp(MenuLineLeft, MenuLineRight, 80f / 160f),  
			                      		Vector2.Lerp(MenuLineLeft, MenuLineRight, 95f / 160f), 
										Vector2.Lerp(MenuLineLeft, MenuLineRight, 110f / 160f)  
			                      	};

			// Moves every slot 7 units up. The lerp fractions above space the slots 15/160 of the
			// menu line apart, from 50/160 to 110/160.
			for (int i = 0; i < positions.Length; i++)
				positions[i] = positions[i] + new Vector2(0, -7f);

			for (int i = 0; i < positions.Count(); i++)
			{
				SlotButton so = new SlotButton();

				so.SlotIndex = i;
				so.GameItem = new GameItemPlaceHolder();

				// Later slots start farther away and so travel farther. Slot 0 starts 100 units
				// back in x, and slot 4 starts 500 units back, with y scaled by sin(Rotation).
				Vector2 startPositionOffset = new Vector2(100 * (i + 1),
				                                          (float) Math.Sin(Rotation)*100*(i + 1));

				// The background is the only tappable part of a slot. Its draw order of 110 puts
				// it beneath the foreground icon at 120.
				so.Background = new XFrameTextureButton(positions[i])
				                	{
				                		Rotation = Rotation,
				                		DrawOderIndex = 110,
				                		InputUpdateOderIndex = -10000,
				                		StopFurtherInputHandling = true,
				                	};
				so.Background.OnTapped += Slot_Background_OnTapped;

				Add(so.Background, new XTextureLoadingParameters("UI//Slots//Slot"));

				// create slot appearance animation listener
				so.BackgroundAppearanceAnimationListener = new XFrameControlAnimationListener(so.Background, Color.Transparent, Color.White)
				{
					AnimatePosition = true,
					EndPosition = positions[i],
					StartPosition = positions[i]-startPositionOffset,				
				};
				AppearanceAnimator.AddListener(so.BackgroundAppearanceAnimationListener);

				// The foreground shows the fitted upgrade's icon, or the add-slot image. Its input
				// is disabled, so taps land on the background button.
				so.Forderground = new XFrameTextureButton(positions[i], new Vector2(64, 64))
				                  	{
				                  		Rotation = Rotation,
				                  		DrawOderIndex = 120,
				                  		InputActive = false
				                  	};
				Add(so.Forderground, new XTextureLoadingParameters("UI//Slots//AddSlot"));

				// create slot appearance animation listener
				so.FordergroundAppearanceAnimationListener = new XFrameControlAnimationListener(so.Forderground, Color.Transparent, Color.White)
				{
					AnimatePosition = true,
					EndPosition = positions[i],
					StartPosition = positions[i] - startPositionOffset,
				};
				AppearanceAnimator.AddListener(so.FordergroundAppearanceAnimationListener);
				
				// The struct is copied into the dictionary here, so every field must be set before
				// this line.
				_slotButtons.Add(so.Background, so);
			}

			// Created with no control; Slot_Background_OnTapped assigns the tapped slot's
			// background before each activation.
			_slotButtonSelectionAnimator = new XFrameControlAnimator(null);
			Add(_slotButtonSelectionAnimator);

			//Add item menu 
			#region Add menu

			_scrollPanel = new XFrameScrollPanel {ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor*0.65f, DrawOderIndex = 30};
			Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

			//Add game items 
			float lineTop = 153.0f;
			for (int i = 0; i < Store.GetStore().GetAllChildItems(boatData.ItemID).Count; i++)
			{
				var gameItem = Store.GetStore().GetAllChildItems(boatData.ItemID)[i];
				if (gameItem.Type != GameItemType.Upgrade)
					continue;

				var gic = new GameItemContainer {GameItem = gameItem};

				// Rows are 85 units apart, starting at y 153. Row 0 is at 153 and row 1 at 238.
				gic.Background = new XFrameTextureButton(new Vector2(400, lineTop), new Vector2(820, 84))
				                 	{
				                 		Rotation = Rotation,
				                 		DrawOderIndex = -100,
				                 		InputUpdateOderIndex = 100,
				                 		Color = i%2 == 0 ? ProSpeed_Wavecraft.Game.Theme.ListItemColor1 : ProSpeed_Wavecraft.Game.Theme.ListItemColor2,
				                 		PixelPerfect = true,
				                 	};
				_scrollPanel.Add(gic.Background, new XTextureLoadingParameters("UI//ListItem"));
				gic.Background.OnTapped += GameItem_Background_OnTapped;

				gic.BackgroundAnimator = new XFrameControlAnimator(gic.Background);
				ProSpeed_Wavecraft.Game.Theme.SetAnimationStyle(gic.BackgroundAnimator, ProSpeed_Wavecraft.UI.Theme.AnimationStyle.QuickSelect);
				Add(gic.BackgroundAnimator);

				// Row elements sit at fixed fractions between Game.P1 and Game.P2, shifted down by
				// lineTop: icon at 0.0525, name at 0.105, description at 0.1575 and info button at
				// 0.935.
				gic.Icon = new XFrameTexture(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1 + new Vector2(0f, lineTop), ProSpeed_Wavecraft.Game.P2 + new Vector2(0f, lineTop), 0.0525f))
				           	{
				           		Rotation = Rotation
				           	};
				_scrollPanel.Add(gic.Icon, new XTextureLoadingParameters(gameItem.IconTextureName));

				string name = gameItem.Name; 
				// Removes the boat's name from the item name. With a boat named "Aqua", the item
				// "Aqua Nitro" shows as " Nitro", keeping the leading space.
				name = name.Replace(boatData.Name, ""); 

				gic.NameText = new XFrameText(name,
				                              Vector2.Lerp(ProSpeed_Wavecraft.Game.P1 + new Vector2(0f, lineTop - 15f),
				                                           ProSpeed_Wavecraft.Game.P2 + new Vector2(0f, lineTop - 15f), 0.105f))
				               	{Alignment = XFrameAlignment.CenterLeft, Rotation = Rotation};
				_scrollPanel.Add(gic.NameText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

				// The "-" text is a placeholder; GameItemContainer.Update replaces it when the
				// scene initializes.
				gic.DescriptionText = new XFrameText("-",
				                                     Vector2.Lerp(ProSpeed_Wavecraft.Game.P1 + new Vector2(0f, lineTop + 15f),
				                                                  ProSpeed_Wavecraft.Game.P2 + new Vector2(0f, lineTop + 15f), 0.1575f))
				                      	{Alignment = XFrameAlignment.CenterLeft, Rotation = Rotation, Color = Color.White*0.85f};
				_scrollPanel.Add(gic.DescriptionText, new XSpriteBatchTextLoadingParameters("welmevia//menufont"));

				gic.InformationButton =
					new XFrameTextureButton(Vector2.Lerp(ProSpeed_Wavecraft.Game.P1 + new Vector2(0f, lineTop), ProSpeed_Wavecraft.Game.P2 + new Vector2(0f, lineTop), 0.935f))
					{	Rotation = Rotation, StopFurtherInputHandling = true, PixelPerfect = true };
				_scrollPanel.Add(gic.InformationButton, new XTextureLoadingParameters("UI//Slots//Info"));
				gic.InformationButton.OnTapped += InformationButton_OnButtonTaped;

				_gameItemContainers.Add(gic);
				lineTop += 85.0f;
			}

			// The check runs before the trailing placeholder is added, so a count of zero means no
			// row controls were added.
			if (_scrollPanel.ItemCount == 0)
			{
				var text = new XFrameText(Strings.no_items_available, new Vector2(400, 240)) {Rotation = Rotation};
				Add(text, new XSpriteBatchTextLoadingParameters("ui//minifont"));
			}

			lineTop += 20;
			// Adds an empty control whose rectangle extends below the last row. With two rows,
			// lineTop ends at 323; adding 20 gives 343, and the height is 406.
			_scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, ((int) lineTop) + 63)));
			#endregion

			var backButton = new MenuLineItem(Strings.BACK, -2f) {Rotation = Rotation};
			backButton.OnSelected += back_OnSelected;
			Add(backButton, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
			AddMenuLineItem(backButton);

			// Slot and row contents depend on profile and boat state, so they are filled in only
			// once the scene has initialized.
			OnSceneInitialized += TuneScreen_OnSceneInitialized;
		}

		private void back_OnSelected(AnimatedTextButton button)
		{
			Close();
		}

		/// <summary>
		/// Finds the slot whose background raised the tap and animates it. It then picks one of
		/// four outcomes: an unlocked slot that holds an item, an unlocked empty slot, a locked
		/// slot the player can afford, or a locked slot the player cannot afford.
		/// </summary>
		private void Slot_Background_OnTapped(IXFrameInteractiveControl sender)
		{
			foreach (var so in _slotButtons)
			{
				if (so.Value.Background != sender)
					continue;

				//Activate slot selection animation 
				_slotButtonSelectionAnimator.Control = so.Value.Background;
				ProSpeed_Wavecraft.Game.Theme.SetAnimationStyle(_slotButtonSelectionAnimator, ProSpeed_Wavecraft.UI.Theme.AnimationStyle.QuickSelect);
				_slotButtonSelectionAnimator.Activate();

				// a slot is available 
				if (so.Value.SlotIndex < Profile.GetProfile().UnlockedUpgradeSlots)
				{
					if (so.Value.GameItem.GameItem != null)
					{
						SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
						// The dialog's Tag carries the fitted item's ID, so the close callback
						// knows which upgrade to remove. The item comes from the placeholder that
						// UpdateSlots filled.
						var smd = new SimpleMessageScreen(Content,
						                                  Tools.WrapText(font,
						                                                 so.Value.GameItem.GameItem.Value.Description + "\n\n" +
						                                                 Strings.Do_you_want_to_keep_or_remove_this_item + "?",
						                                                 SimpleMessageScreen.GetMaxLineWidth()),
						                                  font, new[] {Strings.REMOVE, Strings.KEEP}) {Tag = so.Value.GameItem.GameItem.Value.ID,};
						smd.OnScreenFinishedClosing += slotButtonMessageScreen_OnScreenFinishedClosing;
						Game.AddScreen(smd);
					}
					else
					{
						SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
						Game.AddScreen(new SimpleMessageScreen(Content,
						                                       Tools.WrapText(font, Strings.Tap_on_an_available_item_to_activate_it,
						                                                      SimpleMessageScreen.GetMaxLineWidth()), font,
						                                       new[] {Strings.OK}));
					}
				}
				else
				{
					SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
					if (Store.GetStore().CanPurchaseUpgradeSlot())
					{
						var psd = new SimpleMessageScreen(Content,
						                                  Tools.WrapText(font,
						                                                 Tools.WrapText(font, Strings.Do_you_want_to_purchase_an_upgrade_slot_for + " " +
						                                                                      Store.GetStore().GetUpgradeSlotCost() + " " +
						                                                                      Strings.CREDITS.ToLower() + "?",
						                                                                SimpleMessageScreen.GetMaxLineWidth()),
						                                                 SimpleMessageScreen.GetMaxLineWidth()), font,
						                                  new[] {Strings.OK, Strings.CANCEL});
						psd.OnScreenFinishedClosing += purchaseSlotScreen_OnScreenFinishedClosing;
						Game.AddScreen(psd);
					}
					else
					{
						Game.AddScreen(new SimpleMessageScreen(Content,
						                                       Tools.WrapText(font,
						                                                      Strings.Sorry_you_need_more_credits_to_purchase_another_upgrade_slot +
						                                                      " " + Store.GetStore().GetUpgradeSlotCost() + " " +
						                                                      Strings.CREDITS.ToLower() + ".",
						                                                      SimpleMessageScreen.GetMaxLineWidth()), font, new[] {Strings.OK}));
					}
				}
				// Each background belongs to exactly one slot, so the search stops at the first
				// match.
				break;
			}

		}

		/// <summary>
		/// Runs when the keep-or-remove dialog closes. On REMOVE, it deactivates the tagged upgrade
		/// and redraws both the slots and the rows, because the item's row text changes back from
		/// active.
		/// </summary>
		private void slotButtonMessageScreen_OnScreenFinishedClosing(XGameScreen screen)
		{
			SimpleMessageScreen smd = screen as SimpleMessageScreen;
			if (smd.Result == 0) // 0 == remove, 1 == Keep 
			{
				_boatData.DeactivateUpgrade((uint) smd.Tag);
				UpdateSlots();
				UpdateGameItemContainers();
			}
		}

		/// <summary>
		/// Runs when the slot-purchase dialog closes. The slots are redrawn after either answer,
		/// and the console line prints the unlocked slot count.
		/// </summary>
		private void purchaseSlotScreen_OnScreenFinishedClosing(XGameScreen screen)
		{
			SimpleMessageScreen smd = screen as SimpleMessageScreen;
			if (smd.Result == 0) // 0 == OK, 1 == Cancel
			{
				Store.GetStore().PurchaseUpgradeSlot();
			}

			XConsole.GetConsoleInstance().WriteLine(Profile.GetProfile().UnlockedUpgradeSlots.ToString(), Color.Red);
			UpdateSlots();
		}

		/// <summary>
		/// Handles a tap on a row. For an unlocked item, it switches the item on or off, or reports
		/// that no slot is free. For a locked item, it opens a purchase popup.
		/// </summary>
		private void GameItem_Background_OnTapped(IXFrameInteractiveControl sender)
		{
			foreach (var gic in _gameItemContainers)
			{
				if (gic.Background != sender)
					continue;

				gic.BackgroundAnimator.Activate();
				if (Profile.GetProfile().IsItemUnlocked(gic.GameItem.ID))
				{
					if (_boatData.IsUpgradeActive(gic.GameItem.ID))
					{
						_boatData.DeactivateUpgrade(gic.GameItem.ID);
						UpdateSlots();
					}
					else
					{
						if (_boatData.CanActivateUpgrade(gic.GameItem.ID))
						{
							_boatData.ActivateUpgrade(gic.GameItem.ID);
							UpdateSlots();
						}
						else
						{
							SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
							Game.AddScreen(new SimpleMessageScreen(Content,
							                                       Tools.WrapText(font, Strings.There_are_no_free_slots_available,
							                                                      SimpleMessageScreen.GetMaxLineWidth()), font,
							                                       new[] {Strings.OK}));
						}
					}
					// Only this row's text is refreshed, because each row's text depends only on
					// its own item.
					gic.Update(_boatData);
				}
				else
				{
					SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
					PopupPurchaseScreen pfs = new PopupPurchaseScreen(Content, gic.GameItem, font);
					pfs.OnScreenFinishedClosing += purchaseScreen_OnScreenFinishedClosing;
					Game.AddScreen(pfs);
				}
				break;
			}
		}

		/// <summary>
		/// Runs when the purchase popup closes. It activates the popup's item on the boat, then
		/// redraws all slots and rows.
		/// </summary>
		private void purchaseScreen_OnScreenFinishedClosing(XGameScreen screen)
		{
			PopupPurchaseScreen pfs = screen as PopupPurchaseScreen;
			_boatData.ActivateUpgrade(pfs.GameItem.ID);
			UpdateSlots();
			UpdateGameItemContainers();
		}

		/// <summary>
		/// Shows the tapped row's item description in a dialog with one OK button.
		/// </summary>
		private void InformationButton_OnButtonTaped(IXFrameInteractiveControl sender)
		{
			foreach (var gic in _gameItemContainers)
			{
				if (gic.InformationButton != sender)
					continue;

				SpriteFont font = Content.Load<SpriteFont>("UI//MiniFont");
				Game.AddScreen(new SimpleMessageScreen(Content,
				                                       Tools.WrapText(font, gic.GameItem.Description,
				                                                      SimpleMessageScreen.GetMaxLineWidth()), font, new[] {Strings.OK}));
				break;
			}
		}

		/// <summary>
		/// Turns off horizontal scrolling and clears every slot and row control from
		/// InitialProperties. It then runs the first refresh of slots and rows.
		/// </summary>
		private void TuneScreen_OnSceneInitialized(XScene scene)
		{
			_scrollPanel.ScrollHorizontal = false;

			#region Clean up initial properties 
			foreach (var so in _slotButtons)
			{
				InitialProperties.Remove(so.Value.Background);
				InitialProperties.Remove(so.Value.Forderground);
			}

			foreach (var gic in _gameItemContainers)
			{
				InitialProperties.Remove(gic.Background);
				InitialProperties.Remove(gic.DescriptionText);
				InitialProperties.Remove(gic.Icon);
				InitialProperties.Remove(gic.InformationButton);
				InitialProperties.Remove(gic.NameText);
			}
			#endregion

			UpdateSlots();
			UpdateGameItemContainers();
		}

		/// <summary>
		/// Maps the boat's active upgrades, in list order, onto the unlocked slots. With 3 unlocked
		/// slots and 2 active upgrades, slots 0 and 1 show icons. Slot 2 is empty with its icon
		/// hidden, and slots 3 and 4 are dimmed to half and show the add-slot image.
		/// </summary>
		private void UpdateSlots()
		{
			List<GameItem> activeUpgrades = _boatData.GetAllActiveUpgrades();

			foreach (var slot in _slotButtons)
			{
				if (slot.Value.SlotIndex < Profile.GetProfile().UnlockedUpgradeSlots)
				{
					slot.Value.Forderground.Color = Color.White;
					slot.Value.Background.Color = Color.White;

					if (slot.Value.SlotIndex < activeUpgrades.Count)
					{
						var gameItem = activeUpgrades[slot.Value.SlotIndex];
						// The write goes through the placeholder object, which the dictionary's
						// struct copy shares by reference, so the tap handler sees it.
						slot.Value.GameItem.GameItem = gameItem;
						slot.Value.Forderground.Texture = Content.Load<Texture2D>(gameItem.IconTextureName);
						slot.Value.Forderground.Visible = true;
					}
					else
					{
						slot.Value.GameItem.GameItem = null;
						slot.Value.Forderground.Visible = false;
					}
				}
				else
				{
					slot.Value.Forderground.Color = Color.White*0.5f;
					slot.Value.Background.Color = Color.White*0.5f;
					slot.Value.Forderground.Texture = Content.Load<Texture2D>("UI//Slots//AddSlot");
				}

				// Update end color for animations 
				slot.Value.FordergroundAppearanceAnimationListener.EndColor = slot.Value.Forderground.Color;
				slot.Value.BackgroundAppearanceAnimationListener.EndColor = slot.Value.Background.Color;
			}
		}

		private void UpdateGameItemContainers()
		{
			foreach (var gic in _gameItemContainers)
			{
				gic.Update(_boatData);
			}
		}
	}

	/// <summary>
	/// Groups one slot's controls and animation listeners. Because it is a struct, values read from
	/// the dictionary are copies; only changes made through reference-type members reach the stored
	/// slot.
	/// </summary>
	public struct SlotButton
	{
		public XFrameTextureButton Background { get; set; }

		public XFrameTexture Forderground { get; set; }

		public GameItemPlaceHolder GameItem { get; set; }

		public int SlotIndex;

		public XFrameControlAnimationListener BackgroundAppearanceAnimationListener;
		public XFrameControlAnimationListener FordergroundAppearanceAnimationListener;
	}

	/// <summary>
	/// Gives each slot a shared, mutable reference to its fitted item. GameItem is a struct, so it
	/// is held as Nullable and null means the slot is empty.
	/// </summary>
	public class GameItemPlaceHolder
	{
		public GameItem? GameItem { get; set; }
	}

	/// <summary>
	/// Groups one list row's controls with the item it shows. The struct is stored by value in
	/// _gameItemContainers.
	/// </summary>
	public struct GameItemContainer
	{
		public XFrameText NameText { get; set; }

		public XFrameText DescriptionText { get; set; }

		public XFrameTextureButton Background { get; set; }

		public XFrameControlAnimator BackgroundAnimator { get; set; }

		public XFrameTexture Icon { get; set; }

		public XFrameTextureButton InformationButton { get; set; }

		public GameItem GameItem { get; set; }

		/// <summary>
		/// Sets the row status to one of three texts: active on this boat, unlocked but not active,
		/// or a purchase prompt with the item's cost in credits.
		/// </summary>
		public void Update(BoatData boatData)
		{
			if (boatData.IsUpgradeActive(GameItem.ID))
				DescriptionText.Text = Strings.active;
			else
			{
				if (Profile.GetProfile().IsItemUnlocked(GameItem.ID))
					DescriptionText.Text = Strings.available;
				else
					DescriptionText.Text = Strings.purchase_for + " " + GameItem.Cost + " " + Strings.CREDITS.ToLower();
			}
		}

		/// <summary>
		/// Sets the same status text as the overload above, but without a boat to check, so it
		/// shows only available or the purchase prompt.
		/// </summary>
		public void Update()
		{
			if (Profile.GetProfile().IsItemUnlocked(GameItem.ID))
				DescriptionText.Text = Strings.available;
			else
				DescriptionText.Text = Strings.purchase_for + " " + GameItem.Cost + " " + Strings.CREDITS.ToLower();
		}
	}
}
