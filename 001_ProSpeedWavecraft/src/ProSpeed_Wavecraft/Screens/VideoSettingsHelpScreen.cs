/*
 * Help screen for video settings; it passes the base help screen a title built from three strings
 * joined by spaces, plus the video settings help description.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;



#endregion

namespace ProSpeed_Wavecraft.Screens
{
	public class VideoSettingsHelpScreen: MenuBaseHelpScreen
	{
		public VideoSettingsHelpScreen()
			:base(  Strings.VIDEO+" "+   Strings.SETTINGS +" " + Strings.HELP,
                    Strings.VIDEO_SETTINGS_HELP_DESCRIPTION)
		{
			
		}
	}
}
