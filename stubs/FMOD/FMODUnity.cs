// Stand-in for FMOD's Unity integration (FMODUnity.RuntimeManager, EventRef, BusNotFoundException).
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.StandIn;

namespace FMODUnity
{
    /// <summary>Marks a string field as an event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public class BusNotFoundException : Exception
    {
        public BusNotFoundException(string path) : base("FMOD Studio bus not found '" + path + "'")
        {
        }
    }

    public static class RuntimeManager
    {
        private static readonly Dictionary<string, Bus> s_buses = new Dictionary<string, Bus>();

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            Engine.Write("FMOD: play " + path);
        }

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        /// <summary>Any "bus:/" path names a bus; each is one object for the whole run.</summary>
        public static Bus GetBus(string path)
        {
            if (path == null || !path.StartsWith("bus:/"))
            {
                throw new BusNotFoundException(path);
            }
            Bus bus;
            if (!s_buses.TryGetValue(path, out bus))
            {
                bus = new Bus(path);
                s_buses.Add(path, bus);
            }
            return bus;
        }
    }
}
