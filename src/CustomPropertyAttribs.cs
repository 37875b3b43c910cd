/*
 * Unity PropertyAttribute types that carry settings for how fields are drawn in the inspector:
 * range limits, slider limits and widths, margins and a bool display style. Alongside them are the
 * value holders used for Mecanim parameters. The attributes only store their constructor arguments
 * or their defaults.
 */
using System;
using UnityEngine;

/// <summary>
/// Min and Max rangeSlider to limit serializable float in inspector
/// </summary>
[System.Serializable]
public class CustomRangeBottom : PropertyAttribute
{
    /// <summary>
    /// Stored as given; the constructor does not check that min is below max.
    /// </summary>
    public float min;
    public float max;

    /// <summary>
    /// Min and Max rangeSlider to limit serializable float in inspector
    /// </summary>
    /// <param name="minValue">Min value</param>
    /// <param name="maxValue">Max value</param>
    public CustomRangeBottom(float minValue, float maxValue)
    {
        min = minValue;
        max = maxValue;
    }
}

/// <summary>
/// Attribute to create a fancy Time Slider in inspector
/// </summary>
[System.Serializable]
public class ExecutionTimeSlider : PropertyAttribute
{
    /// <summary>
    /// The defaults give a 0 to 1 range with editable limits and a slider 600 wide.
    /// </summary>
    public float MinLimit;
    public float MaxLimit = 1f;
    public bool CanEditLimits = true;
    public float PropertyWidth = 600f;

    /// <summary>
    /// Attribute to create a fancy Time Slider in inspector
    /// </summary>
    /// <param name="minLimit">Lower limit of the slider</param>
    /// <param name="maxLimit">Upper limit of the slider</param>
    /// <param name="canEditLimits">Decides if the limits can be adjusted or not in inspector</param>
    /// <param name="propertyWidth">Width of the slider</param>
    public ExecutionTimeSlider(float minLimit = 0, float maxLimit = 1, bool canEditLimits = true, float propertyWidth = 600)
    {
        MinLimit = minLimit;
        MaxLimit = maxLimit;
        CanEditLimits = canEditLimits;
        PropertyWidth = propertyWidth;
    }
}

[System.Serializable]
public class LayersCullName : PropertyAttribute
{
    /// <summary>
    /// Defaults to 160 when the attribute is written without an argument.
    /// </summary>
    public float MarginSpace;

    public LayersCullName(float marginSpace = 160)
    {
        MarginSpace = marginSpace;
    }
}

/// <summary>
/// Sets a bool variable as (True | False) replacing the checkbox UI.
/// </summary>
public class LeftSideBoolAttribute : PropertyAttribute
{
}

/// <summary>
/// Base class for Mecanim Variables
/// </summary>
[System.Serializable]
public class MecanimAttribute : MonoBehaviour
{
	/// <summary>
	/// Holds the same set of values as MecanimParameter, but as a MonoBehaviour component rather
	/// than an attribute.
	/// </summary>
	public ParameterType ParameterType;
	public bool BoolValue;
	public float FloatValue;
	public int IntegerValue;
}

/// <summary>
/// Attribute class to display any mecanim variable in a foldout
///  in the Inspector
/// </summary>
[System.Serializable]
public class MecanimParameter : PropertyAttribute
{
	/// <summary>
	/// CharacterAction reads only the value field that matches ParameterType; the other two are
	/// ignored.
	/// </summary>
	public ParameterType ParameterType;
	public bool BoolValue;
	public float FloatValue;
	public int IntegerValue;
}

/// <summary>
/// Attribute to create a double handle slider in inspector, that allows to transform the float custom editor to
///  min and max scalable slider with float values.
/// </summary>
[System.Serializable]
public class MinMaxCustomSlider : PropertyAttribute
{
    /// <summary>
    /// A fixed default width; there is no constructor to change it.
    /// </summary>
    public float PropertyWidth = 600;
}

[System.Serializable]
public class ProductInfo : PropertyAttribute
{
    /// <summary>
    /// Holds the single string given to the constructor.
    /// </summary>
    public string Property;

    public ProductInfo(string property)
    {
        Property = property;
    }
}

[System.Serializable]
public class PropertyMargin : PropertyAttribute
{
    /// <summary>
    /// CharacterAction uses PropertyMargin(140) on TransitionDuration; without an argument the
    /// margin is 160.
    /// </summary>
    public float MarginSpace;

    public PropertyMargin(float marginSpace = 160)
    {
        MarginSpace = marginSpace;
    }
}
