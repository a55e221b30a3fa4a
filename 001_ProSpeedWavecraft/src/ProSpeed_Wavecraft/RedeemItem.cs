/*
 * Pairs an unlock code and description with a durability flag and a redeem callback.
 */
namespace ProSpeed_Wavecraft
{
    public struct RedeemItem
    {
        public delegate void Redeem();

        public bool Durable;
        public string Description;
        public string UnlockCode;
        public Redeem DoRedeem;
    }
}
