/*
 * Builds a scrollable credits screen whose entire content is created once, in the constructor.
 * Text lines and logo textures are stacked down a single column at x 400 inside one scroll panel.
 * A running y value sets each item's position and then moves on by a fixed gap. After the visible
 * items, a placeholder sizes the scrolled area, and a back item is added outside the panel that
 * closes the screen. Besides fixed credits, the panel shows live values read at construction: the
 * assembly version, memory use, CPU cores and OS, plus, in developer mode, ad and location state.
 */
using System;
using Microsoft.Xna.Framework;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using ProSpeed_Wavecraft.UI.Controls;
using Microsoft.Advertising.Mobile.Xna;
using System.Reflection;

namespace ProSpeed_Wavecraft.Screens
{
    /// <summary>
    /// Menu-style screen that lays out credits, library versions and device details in a scroll
    /// panel, with one back item.
    /// </summary>
    public class CreditScreen : MenuBaseScreen
    {
        /// <summary>
        /// Holds every credit line and logo, so all of them scroll together; only the back item
        /// sits outside it.
        /// </summary>
        private readonly XFrameScrollPanel _scrollPanel;

        /// <summary>
        /// All layout is fixed here, so any values shown (memory, versions, location state) are a
        /// snapshot from when the screen was built and are not refreshed later.
        /// </summary>
        public CreditScreen(XGame game)
            : base("CREDITS", true)
        {
            // Multiplying the theme colour by 0.65 scales every channel, alpha included, so the
            // scrollbar is a dimmer, partly transparent version of the foreground colour.
            _scrollPanel = new XFrameScrollPanel
            {
                ScrollbarColor = Game.Theme.FordergroundColor*0.65f
            };

            // The panel is added to the screen with the two textures it needs for its scrollbar
            // and corner.
            Add(_scrollPanel, new XTextureLoadingParameters(@"UI//scrollbar", @"ui//scrollbarcorner"));

            // Running vertical position for the next item; each item is placed at the current
            // value and y is then advanced. Tracing the opening lines: title at 153, second line
            // at 218 (+65), version at 318, the first address line at 418 and the next at 468.
            // Section headings then start 100 further down, with 50 between lines inside a
            // section.
            var y = 153.0f;

            // Every item copies the screen's Rotation, so the whole column is drawn in the same
            // orientation as the screen itself.
            var title = new XFrameText("ProSpeed: Wavecraft", new Vector2(400, y))
                {
                    Rotation = Rotation
                };
            _scrollPanel.Add(title, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 65;

            var title2 = new XFrameText("2012 " + Strings.by + " Evdetix Brideto", new Vector2(400, y))
                {
                    Rotation = Rotation
                };
            _scrollPanel.Add(title2, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            // The executing assembly's full name is parsed back into an AssemblyName so its
            // Version can be read field by field.
            var version = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            AssemblyName assemblyName = new AssemblyName(version);

            var versionInfo = new XFrameText(assemblyName.Version.Major + "." + assemblyName.Version.Minor + "." + assemblyName.Version.Build + "."+ assemblyName.Version.Revision +" - BETA", new Vector2(400, y))
            {
                Rotation = Rotation,
                Color = Game.Theme.HighlightColor
            };
            _scrollPanel.Add(versionInfo, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            var website = new XFrameText("www.EvdetixBrideto.example", new Vector2(400, y))
                              {
                                  Rotation = Rotation
                              };
            _scrollPanel.Add(website, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            var mail = new XFrameText("Contact@EvdetixBrideto.example", new Vector2(400, y))
                           {
                               Rotation = Rotation
                           };
            _scrollPanel.Add(mail, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            // From here on, each section uses the same pattern: a heading in the small font, then
            // entries in the mini font 50 apart, with 100 between sections.
            var blip = new XFrameText(Strings.CODE_DESIGN, new Vector2(400, y))
                           {
                               Rotation = Rotation
                           };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 50;

            blip = new XFrameText(Strings.IDEA_PRODUCTION, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 100;

            blip = new XFrameText("Evdetix Brideto", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            blip = new XFrameText(Strings.music_and_sfx, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 50;

            blip = new XFrameText("nosoapradio.us", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));


            y += 50;

            blip = new XFrameText("freesound.org", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("freeSFX.co.uk", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));


            y += 100;

            blip = new XFrameText(Strings.special_thanks_to, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 50;

            blip = new XFrameText("Lena Morgan", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("Kestrel", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("Tom Barrow", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("RRavel", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("Quillmoor", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("Planetside Software", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("nosoapradio.us", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));


            y += 50;
            
            blip = new XFrameText("freesound.org", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("freeSFX.co.uk", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            // The modules section shows component versions. Two come from live objects (the game
            // passed in and the Pridavex client); the others are fixed strings.
            blip = new XFrameText(Strings.modules, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 50;

            // Uses the constructor argument rather than the Game property, so this value comes
            // from whichever game instance was passed in.
            blip = new XFrameText("Dalderel: " + game.GetVersion(), new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("BePu: 1.2", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("DPSF: 2.2.2", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("Pridavex: " + Game.PridavexClient.Version, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 100;

            blip = new XFrameText("hard- & software", new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

            y += 50;

            // Memory figures are read once, at construction, and formatted with ToFileSize. The
            // first line shows current application use over the total device memory reported by
            // Tools.
            blip = new XFrameText("currently: " + Tools.GetApplicationCurrentMemoryUsage().ToFileSize() + "/" + Tools.GetDeviceTotalAvailableMemory().ToFileSize(), new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            blip = new XFrameText("peek: " + Tools.GetApplicationPeakMemoryUsage().ToFileSize(), new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            // Defaults to one core; if reading ProcessorCount throws, the exception is swallowed
            // and the line shows 1 rather than the screen failing to build.
            int cores = 1;
            try
            {
                cores = System.Environment.ProcessorCount;
            }
            catch (Exception)
            {
            }
            blip = new XFrameText("CPU cores: " + cores, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            // Shows the platform enum value and the OS version number separated by a semicolon.
            blip = new XFrameText("OS: " + System.Environment.OSVersion.Platform + "; " + System.Environment.OSVersion.Version, new Vector2(400, y))
                       {
                           Rotation = Rotation
                       };
            _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

            y += 50;

            // This diagnostics block exists only when DEV_MODE is set; otherwise y skips straight
            // to the logos, and the panel's scrolled height is shorter.
            if (Game.DEV_MODE)
            {
                blip = new XFrameText("Location", new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//SmallFont"));

                y += 50;

                // These lines cast the constructor argument to Game, so in developer mode the
                // passed-in game must be that type or construction throws.
                blip = new XFrameText("currently using location: " + ((Game)game).RemoteSettings.UseLocationForAds, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                blip = new XFrameText("state: " + ((Game)game).Gcw.Status, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                blip = new XFrameText("location: " + ((Game)game).Gcw.Position.Location, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                // Country and postal code are read from the ad component's current instance rather
                // than from the game object.
                blip = new XFrameText("country code: " + AdGameComponent.Current.CountryOrRegion, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                blip = new XFrameText("postal code: " + AdGameComponent.Current.PostalCode, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                blip = new XFrameText("ad keywords: " + ((Game)game).BannerAd.Keywords, new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;

                // Shows the remote settings date using default ToString formatting.
                blip = new XFrameText("last remote update: " + ((Game)game).RemoteSettings.Date.ToString(), new Vector2(400, y))
                {
                    Rotation = Rotation
                };
                _scrollPanel.Add(blip, new XSpriteBatchTextLoadingParameters(@"UI//MiniFont"));

                y += 50;   
            }

            // Each logo advances y by the same amount before and after its position, followed by a
            // 20 gap. For this first one, y moves 128, the logo is placed, then y moves 128 plus
            // 20 more. The next logo then adds its own lead-in of 120.
            y += 128;

            var tex = new XFrameTexture(new Vector2(400, y))
            {
                Rotation = Rotation,
            };
            _scrollPanel.Add(tex, new XTextureLoadingParameters(@"UI//Dalderel"));

            y += 128;
            y += 20;

            y += 120;

            tex = new XFrameTexture(new Vector2(400, y))
            {
                Rotation = Rotation,
            };
            _scrollPanel.Add(tex, new XTextureLoadingParameters(@"UI//BePu"));

            // The same split follows for the second logo: 120 after it, a 20 gap, then 64 of
            // lead-in before the third.
            y += 120;
            y += 20;
            y += 64;

            tex = new XFrameTexture(new Vector2(400, y))
            {
                Rotation = Rotation,
            };
            _scrollPanel.Add(tex, new XTextureLoadingParameters(@"UI//DPSF"));

            // After the third logo: 64, a 20 gap, then 128 of lead-in before the last.
            y += 64;
            y += 20;
            y += 128;

            tex = new XFrameTexture(new Vector2(400, y))
            {
                Rotation = Rotation,
            };
            _scrollPanel.Add(tex, new XTextureLoadingParameters(@"UI//pridavex"));

            // After the last logo: 128 plus 20, and a further 20 of bottom margin.
            y += 128;
            y += 20;

            y += 20;

            // A zero-width rectangle whose height is the final y plus 63 is added after every
            // visible item. This makes the panel's content reach below the last logo, so it can be
            // scrolled fully into view. Adding or removing items above without updating y would
            // cut off or over-extend the scroll range.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400,0,0,(int)y+63)));

            // The back item is added directly to the screen, not to the scroll panel, so it stays
            // in place while the credits scroll.
            var back = new MenuLineItem(Strings.BACK, 1f) { Rotation = Rotation };
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters(@"UI//smallfont"));
            // Registering with AddMenuLineItem as well as Add makes the item part of the screen's
            // menu line items, in addition to being loaded and shown as a child.
            AddMenuLineItem(back);
        }

        /// <summary>
        /// Overrides the fade value used during screen transitions.
        /// </summary>
        public override float TransitionAlpha
        {
            get
            {
                // While Active the screen is fully opaque, whatever the base class would report.
                if (ScreenState == Dalderel.ScreenManagement.XScreenState.Active)
                    return 1.0f;

                // Outside Active, the result is derived from base.TransitionAlpha, with the linear
                // and sine transition positions added and then subtracted again.
                float linearP = LinearTransitionPosition;
                float sineP = TransitionPosition;
                float alpha = base.TransitionAlpha;

                return alpha + linearP + sineP - linearP - sineP;
            }
        }

        /// <summary>
        /// Selecting the back item closes this screen; nothing else is cleaned up here, and the
        /// scroll panel's items go with it.
        /// </summary>
        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }
    }
}
