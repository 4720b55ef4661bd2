/*
 * Drives shader properties on a UI Image from serialized fields: up to two color slots and nine
 * float slots, each a property name plus a value. Awake gives the Image its own material copy and
 * records each named slot's starting value, Update writes every named slot's value to that copy
 * each frame, and OnEnable puts the recorded values back. OnDestroy frees the copy, so the
 * component owns the material for its whole life.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIGodRays_AnimationLink : MonoBehaviour
{
    /// <summary>
    /// Each slot pairs a shader property name with a value; an empty name disables the slot in
    /// every method below.
    /// </summary>
    [SerializeField] private string color1Name;
    [SerializeField] private Color color1Value;
    [SerializeField] private string color2Name;
    [SerializeField] private Color color2Value;
    [SerializeField] private string float1Name;
    [SerializeField] private float float1Value;
    [SerializeField] private string float2Name;
    [SerializeField] private float float2Value;
    [SerializeField] private string float3Name;
    [SerializeField] private float float3Value;
    [SerializeField] private string float4Name;
    [SerializeField] private float float4Value;
    [SerializeField] private string float5Name;
    [SerializeField] private float float5Value;
    [SerializeField] private string float6Name;
    [SerializeField] private float float6Value;
    [SerializeField] private string float7Name;
    [SerializeField] private float float7Value;
    [SerializeField] private string float8Name;
    [SerializeField] private float float8Value;
    [SerializeField] private string float9Name;
    [SerializeField] private float float9Value;

    /// <summary>
    /// Starting values captured in Awake; slots with empty names keep the type default and are
    /// never read.
    /// </summary>
    private Color color1DefaultValue;
    private Color color2DefaultValue;

    private float float1DefaultValue;
    private float float2DefaultValue;
    private float float3DefaultValue;
    private float float4DefaultValue;
    private float float5DefaultValue;
    private float float6DefaultValue;
    private float float7DefaultValue;
    private float float8DefaultValue;
    private float float9DefaultValue;

    private Image image;

    void Awake()
    {
        image = GetComponent<Image>();
        // Copying the material keeps property writes on this Image from reaching other Images that
        // share the original; the copy belongs to this component and is destroyed in OnDestroy.
        image.material = new Material(image.material);

        // Example: if float3Name is set and float3Value is 0.5 in the Inspector,
        // float3DefaultValue becomes 0.5 and every later enable resets float3Value to 0.5.
        if (color1Name != String.Empty)
        {
            color1DefaultValue = color1Value;
        }
        if (color2Name != String.Empty)
        {
            color2DefaultValue = color2Value;
        }
        if (float1Name != String.Empty)
        {
            float1DefaultValue = float1Value;
        }
        if (float2Name != String.Empty)
        {
            float2DefaultValue = float2Value;
        }
        if (float3Name != String.Empty)
        {
            float3DefaultValue = float3Value;
        }
        if (float4Name != String.Empty)
        {
            float4DefaultValue = float4Value;
        }
        if (float5Name != String.Empty)
        {
            float5DefaultValue = float5Value;
        }
        if (float6Name != String.Empty)
        {
            float6DefaultValue = float6Value;
        }
        if (float7Name != String.Empty)
        {
            float7DefaultValue = float7Value;
        }
        if (float8Name != String.Empty)
        {
            float8DefaultValue = float8Value;
        }
        if (float9Name != String.Empty)
        {
            float9DefaultValue = float9Value;
        }
    }

    void Update()
    {
        // Values are written every frame even when unchanged, so whatever last changed the fields,
        // such as an animation, shows on the material within one frame.
        if (color1Name != String.Empty)
        {
            image.material.SetColor(color1Name, color1Value);
        }
        if (color2Name != String.Empty)
        {
            image.material.SetColor(color2Name, color2Value);
        }
        if (float1Name != String.Empty)
        {
            image.material.SetFloat(float1Name, float1Value);
        }
        if (float2Name != String.Empty)
        {
            image.material.SetFloat(float2Name, float2Value);
        }
        if (float3Name != String.Empty)
        {
            image.material.SetFloat(float3Name, float3Value);
        }
        if (float4Name != String.Empty)
        {
            image.material.SetFloat(float4Name, float4Value);
        }
        if (float5Name != String.Empty)
        {
            image.material.SetFloat(float5Name, float5Value);
        }
        if (float6Name != String.Empty)
        {
            image.material.SetFloat(float6Name, float6Value);
        }
        if (float7Name != String.Empty)
        {
            image.material.SetFloat(float7Name, float7Value);
        }
        if (float8Name != String.Empty)
        {
            image.material.SetFloat(float8Name, float8Value);
        }
        if (float9Name != String.Empty)
        {
            image.material.SetFloat(float9Name, float9Value);
        }
    }

    // This is to restore defaults across animations
    void OnEnable()
    {
        // On the first enable this runs after Awake and restores the values just recorded,
        // changing nothing; on later enables it undoes values a previous animation left behind.
        if (color1Name != String.Empty)
        {
            color1Value = color1DefaultValue;
        }
        if (color2Name != String.Empty)
        {
            color2Value = color2DefaultValue;
        }
        if (float1Name != String.Empty)
        {
            float1Value = float1DefaultValue;
        }
        if (float2Name != String.Empty)
        {
            float2Value = float2DefaultValue;
        }
        if (float3Name != String.Empty)
        {
            float3Value = float3DefaultValue;
        }
        if (float4Name != String.Empty)
        {
            float4Value = float4DefaultValue;
        }
        if (float5Name != String.Empty)
        {
            float5Value = float5DefaultValue;
        }
        if (float6Name != String.Empty)
        {
            float6Value = float6DefaultValue;
        }
        if (float7Name != String.Empty)
        {
            float7Value = float7DefaultValue;
        }
        if (float8Name != String.Empty)
        {
            float8Value = float8DefaultValue;
        }
        if (float9Name != String.Empty)
        {
            float9Value = float9DefaultValue;
        }
    }

    void OnDestroy()
    {
        // Frees the per-instance copy made in Awake; the material it was copied from is left
        // alone.
        Destroy(image.material);
    }
}
