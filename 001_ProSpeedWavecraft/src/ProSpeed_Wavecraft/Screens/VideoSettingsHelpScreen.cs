#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.LoadingParameters;
using ProSpeed_Wavecraft.Game;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Extensions;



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
