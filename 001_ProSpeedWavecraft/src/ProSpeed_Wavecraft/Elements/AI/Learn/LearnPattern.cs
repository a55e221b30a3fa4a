/*
 * One AI tuning record: the track and boat indexes, the driver values tried, and the ResultTime
 * recorded for them.
 */
namespace ProSpeed_Wavecraft.Elements.AI.Learn
{
    public struct LearnPattern
    {
        public int TrackIndex { get; set; }
        public int BoatIndex { get; set; }
        public double ResultTime { get; set; }
        public float MaxSpeed { get; set; }
        public float MinSpeed { get; set; }
        public float StallTime { get; set; }
        public float SteeringAggressivity { get; set; }
    }
}
