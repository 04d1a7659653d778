// Stand-in for UnityEngine (engine core): inspector and serialization attributes, HideFlags.
using System;

namespace UnityEngine
{
	/// <summary>A private field the serializer keeps (Instantiate copies it, Host.Fill fills it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute()
		{
		}

		public SpaceAttribute(float height)
		{
		}
	}

	/// <summary>AddComponent adds the named components first when the object lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent(Type requiredComponent)
		{
			types = new[] { requiredComponent };
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61
	}
}
