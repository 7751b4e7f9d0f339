using UnityEngine;

/// <summary>
/// Hides or disables a field in the inspector by the value of the bool field named
/// conditionalSourceField.
/// </summary>
public class ConditionalHideAttribute : PropertyAttribute
{
	public string conditionalSourceField;

	public bool hideInInspector;

	public bool inverse;

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector = false, bool inverse = false)
	{
		this.conditionalSourceField = conditionalSourceField;
		this.hideInInspector = hideInInspector;
		this.inverse = inverse;
	}
}
