/*
 * Help screen titled from the audio, settings and help strings joined by spaces, showing the audio
 * settings help content.
 */
namespace TallaNia.Screens
{
    public class AudioSettingsHelpScreen : MenuBaseHelpScreen
    {
        public AudioSettingsHelpScreen()
            : base(Strings.AUDIO + " " + Strings.SETTINGS + " " + Strings.HELP,
                   Strings.AUDIO_SETTINGS_HELP_CONTENT)
        {
        }
    }
}
