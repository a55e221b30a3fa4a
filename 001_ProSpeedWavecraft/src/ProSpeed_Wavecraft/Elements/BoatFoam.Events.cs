/*
 * The other half of BoatFoam: each new foam particle is set up by InitializeParticle, then drifts
 * with its velocity and blends from its start to its end colour.
 */
namespace ProSpeed_Wavecraft.Elements
{
    public partial class BoatFoam
    {
        public void LoadEvents()
        {
            ParticleInitializationFunction = InitializeParticle;

            ParticleEvents.RemoveAllEvents();
            ParticleEvents.AddEveryTimeEvent(UpdateParticlePositionUsingVelocity, 500);
            ParticleEvents.AddEveryTimeEvent(UpdateParticleColorUsingLerp, 500);
        }
    }
}
