// Stand-in host: does the loader's part (adds the plug-in to a game object, so that its Awake runs)
// and the game's (places the named targets ahead of the player and swings the weapon once).
using System.Globalization;
using BetterAttack;
using UnityEngine;

public static class Host
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || args[0] != "shovel" && args[0] != "knife")
        {
            Console.WriteLine("usage: Host shovel|knife NAME:DISTANCE... (names starting with enemy are enemies)");
            return 1;
        }

        Load();
        Console.WriteLine(string.Join("\n", Swing(args[0], args[1..])));
        return 0;
    }

    public static void Load() => new GameObject("BepInEx_Manager").AddComponent<BetterAttackPlugin>();

    public static string[] Swing(string weapon, params string[] targets)
    {
        GameObject player = new GameObject("Player");
        GameObject[] placed = targets.Select(Place).Append(player).ToArray();
        RaycastHit[] hits = weapon == "shovel"
            ? player.AddComponent<Shovel>().HitShovel()
            : player.AddComponent<KnifeItem>().HitKnife();
        Array.ForEach(placed, GameObject.Destroy);
        return hits.Select(hit => FormattableString.Invariant($"hit {hit.transform.gameObject.name} at {hit.distance}")).ToArray();
    }

    private static GameObject Place(string target)
    {
        string[] parts = target.Split(':');
        GameObject gameObject = new GameObject(parts[0]);
        gameObject.transform.position = Vector3.forward * float.Parse(parts[1], CultureInfo.InvariantCulture);
        gameObject.AddComponent<Collider>();
        if (parts[0].StartsWith("enemy"))
        {
            gameObject.AddComponent<EnemyAICollisionDetect>();
        }

        return gameObject;
    }
}
