/*
 * Holds one splash entry's picture, time and clickable values, filled by SplashesList.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Splash
{
    public string pic
    {
        get;
        set;
    }

    public int time
    {
        get;
        set;
    }

    public int clickable
    {
        get;
        set;
    }
}
