/*
 * Exception carrying a Model that has no usable physical behaviour in its context. Model stays
 * publicly settable after construction, and Message always returns one fixed text regardless of
 * which model is held.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.Debug
{
	public sealed class XInvalidPhysicalBehaviourTagException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the XInvalidPhysicalBehaviourTagException class.
		/// </summary>
		/// <param name="model">The model.</param>
		public XInvalidPhysicalBehaviourTagException(Model model) { Model = model; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		public Model Model { get; set; }

		/// <summary>
		/// Gets the message. <see cref="Exception"/>.<see cref="Exception"/>.
		/// </summary>
		public override string Message
		{
			get { return "the model has no or an invalid physical behaviour in its context!"; }
		}
	}
}
