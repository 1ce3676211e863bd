/*
 * This marker attribute lets a state machine object type be written out by SerializedStateMachine.
 */
using System;

namespace GalteVel
{
	[AttributeUsage(AttributeTargets.Class)]
	public class SerializableStateMachineObjectAttribute : Attribute
	{

	}
}
