/*
 * Lets players tune conveyor quality values through BepInEx config. Awake binds an on/off entry
 * for each listed conveyor element type and an integer entry for each machine id, with localized
 * descriptions, then applies every Harmony patch in the assembly. A postfix on
 * ConveyorWgoData.GetQuality reads these entries through MachineCost and IsFree. Patching comes
 * last in Awake because the postfix reads DebugLog, Cfg and L, which are set before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using GraveyardKeeper2LocalizationAPI.Api;

namespace FreeConveyors
{
    [BepInPlugin(Guid, "Free Conveyors", "1.4.0")]
    [BepInDependency("IceBoxStudio.GraveyardKeeper2.LocalizationAPI")]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "telvaza.gk2.freeconveyors";

        private const string SectionBelts = "1. Belts";
        private const string SectionMachines = "2. Machines";
        private const string SectionDebug = "3. Debug";

        /// <summary>
        /// These ids are bound in Awake so they appear in the config file before any lookup. Other
        /// machine ids are bound the first time they are looked up.
        /// </summary>
        private static readonly string[] KnownMachines = new string[]
        {
            "conveyor_assemblybench_t1", "conveyor_assemblybench_t2",
            "conveyor_furnace_t1", "conveyor_kitchen_t1", "conveyor_kitchen_t2",
            "conveyor_bioreactor", "conveyor_woodworkbench"
        };

        private static readonly Dictionary<ConveyorElementType, ConfigEntry<bool>> Free
            = new Dictionary<ConveyorElementType, ConfigEntry<bool>>();
        private static readonly Dictionary<string, ConfigEntry<int>> Machine
            = new Dictionary<string, ConfigEntry<int>>();

        internal static ManualLogSource Log;
        internal static ConfigFile Cfg;
        internal static ModLocalizer L;
        internal static ConfigEntry<bool> DebugLog;

        private void Awake()
        {
            Log = Logger;
            Cfg = Config;
            L = LocalizationApi.For(Guid);
            L.RegisterJson(Path.Combine(
                Path.GetDirectoryName(Info.Location), "FreeConveyors.Localization.json"));

            // The post-decrement gives Item order 100, Lift 99 and so on down to Generator at 94,
            // which keeps this listing order.
            int o = 100;
            BindFree(ConveyorElementType.Item,    true,  o--);
            BindFree(ConveyorElementType.Lift,    true,  o--);
            BindFree(ConveyorElementType.Fluid,   true,  o--);
            BindFree(ConveyorElementType.Chute,   true,  o--);
            BindFree(ConveyorElementType.Fuel,    false, o--);
            BindFree(ConveyorElementType.Web,     false, o--);
            BindFree(ConveyorElementType.Generator, false, o--);

            foreach (string id in KnownMachines) GetMachineEntry(id);

            DebugLog = Config.Bind(SectionDebug, "LogConsumption", false,
                L.Config("debug.log", 100, SectionDebug, "section.debug", 10, null));

            new Harmony(Guid).PatchAll();
            Logger.LogInfo("Free Conveyors loaded.");
        }

        private void BindFree(ConveyorElementType type, bool def, int order)
        {
            Free[type] = Config.Bind(SectionBelts, type.ToString(), def,
                L.Config("belts." + type.ToString().ToLowerInvariant(), order, SectionBelts,
                         "section.belts", 100, null));
        }

        private static ConfigEntry<int> GetMachineEntry(string id)
        {
            ConfigEntry<int> e;
            if (Machine.TryGetValue(id, out e)) return e;
            // Ids ending in _t1 default to 3 and others to 5, so conveyor_furnace_t1 gets 3 and
            // conveyor_bioreactor gets 5. The order 100 - Machine.Count gives the first bound id
            // 100 and the next 99.
            int def = id.EndsWith("_t1") ? 3 : 5;
            e = Cfg.Bind(SectionMachines, id, def,
                L.Config("machine." + id, 100 - Machine.Count, SectionMachines, "section.machines", 50,
                         new AcceptableValueRange<int>(0, 100)));
            Machine[id] = e;
            return e;
        }

        internal static int MachineCost(string id) { return GetMachineEntry(id).Value; }
        internal static bool IsFree(ConveyorElementType type)
        { ConfigEntry<bool> e; return Free.TryGetValue(type, out e) && e.Value; }
    }

    [HarmonyPatch(typeof(ConveyorWgoData), "GetQuality")]
    internal static class GetQualityPatch
    {
        /// <summary>
        /// Keyed by id plus the original result, so each distinct pair is logged only once.
        /// </summary>
        private static readonly HashSet<string> Seen = new HashSet<string>();

        private static void Postfix(ConveyorWgoData __instance, ref float __result)
        {
            WGODef def = __instance.Definition;
            if (def == null) return;

            if (Plugin.DebugLog.Value &&
                Seen.Add(def.id + "|" + __result.ToString()))
                Plugin.Log.LogInfo(string.Format("[CONSUMPTION] type={0} id={1} original={2}",
                    def.conveyorType, def.id, __result));

            if (def.conveyorType == ConveyorElementType.Machine)
            {
                // Only a zero result is replaced, so a configured 3 yields -3, while a nonzero
                // original is kept. The early return keeps belt toggles away from machines.
                if (__result == 0f)
                    __result = -Plugin.MachineCost(def.id);
                return;
            }

            // Only negative results of toggled-on types are cleared, and positive results pass
            // through.
            if (__result < 0f && Plugin.IsFree(def.conveyorType))
                __result = 0f;
        }
    }
}
