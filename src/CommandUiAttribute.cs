/*
 * Marks a class with a control type; subclasses inherit the attribute.
 */
using System;

namespace Peltaro
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class CommandUiAttribute : Attribute
	{
		public Type ControlType;
		public CommandUiAttribute(Type controlType)
		{
			ControlType = controlType;
		}
	}
}
