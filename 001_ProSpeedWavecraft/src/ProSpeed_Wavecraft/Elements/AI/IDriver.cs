/*
 * Declares what a driver of a Boat supplies: yes/no input queries and a steering offset, race
 * progress (finished flag, time, lap) and setup from a GameScene.
 */
using System;

namespace ProSpeed_Wavecraft.Elements.AI
{
    public interface IDriver
    {
        Boat Boat { get; set; }
        string Name { get; set; }

        bool IsAccelerating();
        bool IsReverseAccelerating();
        bool IsUsingNitro();
        float GetSteeringOffset();
        bool IsSteering();

        bool RaceOver { get; set; }
        TimeSpan Time { get; set; }
        int Lap { get; set; }

        void Initialize(GameScene game);
    }
}
