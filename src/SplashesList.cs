/*
 * Parses a JSON string holding a splashes array into a list of Splash objects, one per element,
 * reading pic as text and time and clickable as integers.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using WyrmTale;

public class SplashesList
{
    public List<Splash> splashes
    {
        get;
        set;
    }

    public void Init(string initStr)
    {
        JSON json = new JSON();
        json.serialized = initStr;

        JSON[] json_res_arr = json.ToArray<JSON>("splashes");

        Splash splash = null;

        // Each Init call builds a fresh list, so entries from earlier calls are dropped.
        splashes = new List<Splash>();

        for ( int i = 0; i < json_res_arr.Length; i++ )
        {
            splash = new Splash();

            splash.pic = json_res_arr[i].ToString("pic");
            splash.time = json_res_arr[i].ToInt("time");
            splash.clickable = json_res_arr[i].ToInt("clickable");

            splashes.Add(splash);
        }
    }
}
