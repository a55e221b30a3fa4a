/*
 * Declares BoatModel as an empty subclass of XBePuModel with no members.
 */
using Dalderel.Entities.BePu;

namespace ProSpeed_Wavecraft.Elements
{
    public class BoatModel : XBePuModel
    {
    }
}
