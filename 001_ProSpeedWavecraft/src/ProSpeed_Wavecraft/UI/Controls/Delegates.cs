/*
 * Callback signatures that receive the selected animated text or texture button.
 */
namespace ProSpeed_Wavecraft.UI.Controls
{
    public delegate void AnimatedTextButtonSelected(AnimatedTextButton button);

    public delegate void AnimatedTextureButtonSelected(AnimatedTextureButton button);
}
