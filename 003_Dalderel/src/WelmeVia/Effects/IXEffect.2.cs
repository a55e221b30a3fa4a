using Microsoft.Xna.Framework.Graphics;
using WelmeVia.Core.Interfaces;

namespace WelmeVia.Effects
{
    public interface IXEffect : IXSerializables
    {
        Effect Effect { get; set; }
    }
}
