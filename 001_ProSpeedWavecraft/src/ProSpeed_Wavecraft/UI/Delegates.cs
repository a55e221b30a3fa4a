/*
 * Callback signatures for a CountDownTimer's regular ticks and for its final tick.
 */
namespace ProSpeed_Wavecraft.UI
{
    public delegate void Tick(CountDownTimer timer);

    public delegate void LastTick(CountDownTimer timer);
}
