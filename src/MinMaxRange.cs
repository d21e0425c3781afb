/*
 * Serializable float range whose RandomValue returns min when both ends match, and otherwise a
 * Random.Range roll; also a field attribute that carries inspector limits and an inclusive range
 * check.
 */
using System;
using UnityEngine;

[Serializable]
public class MinMaxFloat
{
    public float min;
    public float max;

    public float RandomValue
    {
        get
        {
            if (min == max)
                return min;
            return UnityEngine.Random.Range(min, max);
        }
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class MinMaxRangeAttribute : PropertyAttribute
{
    public float min;
    public float max;

    public MinMaxRangeAttribute(float aMin, float aMax)
    {
        min = aMin;
        max = aMax;
    }

    public bool IsInRange(float aValue)
    {
        return (aValue >= min && aValue <= max);
    }
}
