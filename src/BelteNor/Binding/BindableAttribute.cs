using System;

namespace BelteNor.Binding
{
	/// <summary>
	/// Marks a property of a PropertyBindableBehaviourBase as bindable: RebindAll republishes it and
	/// binders may read it by name. Public and non-public properties are both honoured.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class BindableAttribute : Attribute
	{
	}
}
