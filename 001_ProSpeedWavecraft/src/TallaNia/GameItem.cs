using System;
using Dalderel;
using Microsoft.Xna.Framework;

namespace TallaNia
{
    /// <summary>
    /// Represents a selectable item
    /// </summary>
    public struct GameItem
    {
        /// <summary>
        /// The Name
        /// </summary>
        public string Name;

        /// <summary>
        /// The Description
        /// </summary>
        public string Description;

        /// <summary>
        /// The ID
        /// </summary>
        public uint ID;

        /// <summary>
        /// The ID of the parent
        /// </summary>
        public uint ParentID;

        /// <summary>
        /// The texture name of the Icon
        /// </summary>
        public string IconTextureName;

        /// <summary>
        /// The required XP of the item
        /// </summary>
        public uint RequiredXP;

        /// <summary>
        /// The cost in Virtual currency
        /// </summary>
        public uint Cost;

        /// <summary>
        /// The GameItemType
        /// </summary>
        public GameItemType Type;

        public override string ToString()
        {
            return Name;
        }
    }
}
