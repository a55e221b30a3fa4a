/*
 * Marks a screen that the user must be able to cancel.
 */
using System;

namespace Dalderel.ScreenManagement
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireScreenCancellationAttribute : Attribute
    {
    }
}
