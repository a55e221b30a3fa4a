/*
 * Callback signatures for a boat entering a checkpoint gate, losing surface contact, and regaining
 * it.
 */
using Microsoft.Xna.Framework;
using System;

namespace ProSpeed_Wavecraft.Elements
{
    public delegate void BoatEnteredCheckPoint(Gate gate, Boat boat);

    public delegate void BoatSurfaceContactLost(Boat boat);

    public delegate void BoatSurfaceContactCreated(Boat boat, TimeSpan airTime, float distance);
}
