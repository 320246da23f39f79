// Stand-in for the game's conveyor types, which are not here: an element's definition holds its power,
// and GetQuality returns it, as the game asks for it.
using System.Runtime.CompilerServices;

public enum ConveyorElementType { Item, Lift, Fluid, Chute, Fuel, Web, Generator, Machine }

public class WGODef
{
    public string id;
    public ConveyorElementType conveyorType;
    public float power;
}

public class ConveyorWgoData
{
    public WGODef Definition;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetQuality() { return Definition.power; }
}
