using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Dorvitor.TrainXR
{
    /// <summary>
    /// Static state shared by the whole app for the lifetime of the domain. Keys are global, so
    /// names must not collide between uses.
    /// </summary>
    public class Dorvitor_Globals
    {
        //Simple globals for storing very simple state, for switches, numerics and strings
        public static Dictionary<string, bool> Flags = new Dictionary<string, bool>();
        public static Dictionary<string, float> Numerics = new Dictionary<string, float>();
        public static Dictionary<string, string> Strings = new Dictionary<string, string>();

        //Crude Timer; used to check whether ideal time has elapsed
        public static void CreateTimer(string name, int delayInMilliseconds)
        {
            //Provides a crude countdown for example .. if clicked wait x seconds before
            //doing something
            System.DateTime valueToSet = System.DateTime.Now.AddMilliseconds(delayInMilliseconds);


            // Creating a timer under a name already in use restarts it. The stored value is the due
            // time, not a duration.
            Timers[name] = valueToSet;
        }
        //Provides a repository for the runtime to store fleeting timer values
        //Not to be confused with a stopwatch timer for measuring elapsed and or
        //remaining time
        public static Dictionary<string, System.DateTime> Timers = new Dictionary<string, System.DateTime>();

        public string SerializeToJson()
        {
            return JsonConvert.SerializeObject(new { Flags, Numerics, Strings, Timers });
        }

        public void DeserializeFromJson(string json)
        {
            JObject state = JObject.Parse(json);
            Flags = state["Flags"].ToObject<Dictionary<string, bool>>();
            Numerics = state["Numerics"].ToObject<Dictionary<string, float>>();
            Strings = state["Strings"].ToObject<Dictionary<string, string>>();
            Timers = state["Timers"].ToObject<Dictionary<string, System.DateTime>>();
        }
    }
}
