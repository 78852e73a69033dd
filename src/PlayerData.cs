/*
 * Serializable save data: a no-ads flag and a list of string key/value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public bool isNoAds = false;
    public List<MateValue> mateValues = new List<MateValue>();
}

[System.Serializable]
public class MateValue
{
    /// <summary>
    /// Parameterless constructor for serializers that need one.
    /// </summary>
    public MateValue()
    {
    }

    public MateValue(string key, string value)
    {
        this.key = key;
        this.value = value;
    }

    public string key;
    public string value;
}
