/*
 * Runs the plug-in end to end. Each case writes the config file, has Host load the plug-in, and
 * swings a weapon at targets given as kind:distance. It then compares the returned hit lines in
 * order. Every case rewrites the same file, so an empty config text leaves the defaults.
 */
using HarmonyLib;
using Xunit;

public class BetterAttackTests
{
    private static string[] LoadAndSwing(string config, string weapon, params string[] targets)
    {
        Directory.CreateDirectory("BepInEx/config");
        // The section header is always written, so config supplies only key lines. The file name
        // must be the plug-in GUID plus .cfg, the path BaseUnityPlugin reads.
        File.WriteAllText("BepInEx/config/Solletra.BetterAttack.cfg", "[Attack Range]\n" + config);
        Host.Load();
        return Host.Swing(weapon, targets);
    }

    [Fact]
    public void Load_logs_and_patches_both_swings()
    {
        // Output is captured because the stub logger writes to the console. The previous writer is
        // restored before asserting.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Host.Load();
        Console.SetOut(console);
        Assert.StartsWith("[Info   :BetterAttack] BetterAttack loaded", log.ToString());
        Assert.Contains("Solletra.BetterAttack", Harmony.GetPatchInfo(AccessTools.Method(typeof(Shovel), "HitShovel")).Owners);
        Assert.Contains("Solletra.BetterAttack", Harmony.GetPatchInfo(AccessTools.Method(typeof(KnifeItem), "HitKnife")).Owners);
    }

    [Fact]
    public void Shovel_swing_hits_enemies_out_to_shovel_range() =>
        Assert.Equal(["hit enemy at 1.2"], LoadAndSwing("", "shovel", "enemy:1.2", "player:1.2"));

    [Fact]
    public void Knife_swing_hits_enemies_out_to_knife_range() =>
        Assert.Equal(["hit enemy at 0.7"], LoadAndSwing("", "knife", "player:0.7", "enemy:0.7"));

    [Fact]
    public void Ranges_are_read_from_the_config_file() =>
        Assert.Equal(["hit enemy at 2.4"], LoadAndSwing("Shovel Enemy Range = 2.5", "shovel", "enemy:2.4", "player:2.4"));

    [Fact]
    public void Reach_rules()
    {
        // A non-enemy within the normal reach stays and one beyond it is dropped; an enemy beyond the
        // configured range is not hit.
        Assert.Equal(["hit player at 1", "hit enemy at 1.5"], LoadAndSwing("", "shovel", "player:1", "player:1.1", "enemy:1.5", "enemy:1.6"));
        // A configured range below the normal reach does not shorten it.
        Assert.Equal(["hit enemy at 0.4", "hit player at 0.4"], LoadAndSwing("Knife Enemy Range = 0.2", "knife", "enemy:0.4", "player:0.4"));
    }
}
