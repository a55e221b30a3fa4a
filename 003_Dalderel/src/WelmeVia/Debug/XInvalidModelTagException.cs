/*
 * Exception carrying a Model whose Tag is absent or cannot be processed as an IXEntity. The Model
 * property stays publicly settable after construction, and Message always returns the same fixed
 * text whatever model is stored.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace WelmeVia.Debug
{
	public sealed class XInvalidModelTagException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the XInvalidModelTagException class.
		/// </summary>
		/// <param name="model">The model.</param>
		public XInvalidModelTagException(Model model) { Model = model; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		public Model Model { get; set; }

		/// <summary>
		/// Gets the message. <see cref="Exception"/>.<see cref="Exception"/>.
		/// </summary>
		public override string Message
		{
			get { return "the model has no or an invalid Tag that is required to process it as IXEntity"; }
		}
	}
}
