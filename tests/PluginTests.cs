/*
 * Writes a settings file with item belts off, fuel lines on and consumption logging on, sends
 * console output into one shared writer, then runs the plugin's Awake once, all in the static
 * constructor so it happens before any test. Each test asks an element's power through Power and
 * checks the result, the settings file or the captured log.
 */
using System;
using System.IO;
using System.Reflection;
using FreeConveyors;
using Xunit;

public class PluginTests
{
    private static readonly StringWriter Output = new StringWriter();
    private static readonly string CfgPath = Path.Combine("BepInEx", "config", Plugin.Guid + ".cfg");

    static PluginTests()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(CfgPath));
        // The file must exist before Awake runs so that Bind reads these values instead of the
        // defaults.
        File.WriteAllLines(CfgPath, new string[]
            { "[1. Belts]", "Item = false", "Fuel = true", "[3. Debug]", "LogConsumption = true" });
        Console.SetOut(Output);
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(new Plugin(), null);
    }

    private static float Power(ConveyorElementType type, string id, float power)
    {
        WGODef def = new WGODef { conveyorType = type, id = id, power = power };
        return new ConveyorWgoData { Definition = def }.GetQuality();
    }

    [Theory]
    [InlineData(ConveyorElementType.Fuel, "fuel", -2f, 0f)]
    [InlineData(ConveyorElementType.Item, "belt", -2f, -2f)]
    [InlineData(ConveyorElementType.Lift, "lift", 4f, 4f)]
    [InlineData(ConveyorElementType.Machine, "conveyor_new_t1", 0f, -3f)]
    [InlineData(ConveyorElementType.Machine, "conveyor_bioreactor", 0f, -5f)]
    [InlineData(ConveyorElementType.Machine, "conveyor_furnace_t1", -7f, -7f)]
    public void PowerFollowsTheSettings(ConveyorElementType type, string id, float power, float expected)
    {
        Assert.Contains("Free Conveyors loaded.", Output.ToString());
        Assert.Equal(expected, Power(type, id, power));
    }

    [Fact]
    public void SettingsFileHoldsEachSettingUnderItsText()
    {
        Assert.Contains("## Fuel lines draw no power\nFuel = True", File.ReadAllText(CfgPath));
    }

    [Fact]
    public void RepeatedIdAndPowerIsLoggedOnce()
    {
        Power(ConveyorElementType.Web, "web_log", -1f);
        Power(ConveyorElementType.Web, "web_log", -1f);
        // Split gives two pieces only when the text occurs exactly once in all output so far, so
        // the second identical call must add no log line.
        Assert.Equal(2, Output.ToString().Split("id=web_log original=-1").Length);
    }
}
