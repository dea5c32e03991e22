/*
 * An attribute that stores the property names passed to its constructor and returns them as given
 * through HiddenProperties.
 */
using UnityEngine;

public class HidePropertiesInInspectorAttribute : System.Attribute
{
    private readonly string[] _props;

    public HidePropertiesInInspectorAttribute(params string[] props)
    {
        this._props = props;
    }

    public string[] HiddenProperties
    {
        get { return this._props; }
    }
}
