// Does the host's part: loads the plugin as the game does, then asks each TYPE:ID:POWER's power.
using System;
using System.Globalization;
using System.Reflection;
using FreeConveyors;

typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
foreach (string arg in args)
{
    string[] p = arg.Split(':');
    WGODef def = new WGODef { conveyorType = Enum.Parse<ConveyorElementType>(p[0]), id = p[1],
                              power = float.Parse(p[2], CultureInfo.InvariantCulture) };
    Console.WriteLine(arg + " -> " + new ConveyorWgoData { Definition = def }.GetQuality());
}
