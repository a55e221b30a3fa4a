/*
 * Exception thrown by the Initialize methods of XLensFlare2, XNormalRayCaster and
 * XParticleSystemEntity when IsInitialized is already true. Obj carries the object that refused,
 * and Message is always the same fixed text.
 */
using System;

namespace WelmeVia.Debug
{
	public sealed class XAlreadyInitializedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the XAlreadyInitializedException class.
		/// </summary>
		/// <param name="obj">The obj.</param>
		public XAlreadyInitializedException(Object obj) { Obj = obj; }

		/// <summary>
		/// Gets the obj.
		/// </summary>
		public Object Obj { get; private set; }

		/// <summary>
		/// Gets the message. <see cref="Exception"/>.<see cref="Exception"/>.
		/// </summary>
		public override string Message
		{
			get { return "the object reports that it has been initialized already!"; }
		}
	}
}
