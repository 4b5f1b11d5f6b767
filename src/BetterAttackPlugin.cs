/*
 * Extends shovel and knife reach against enemies only. Harmony transpilers rewrite
 * Shovel.HitShovel and KnifeItem.HitKnife so that their Physics.SphereCastAll call goes to a
 * plugin method instead. That method casts out to the configured range, which is never shorter
 * than the distance the game passed. It then drops any hit past the game's distance unless the hit
 * object has an EnemyAICollisionDetect component. The config entries are bound in Awake before
 * patching because the replacement methods read them whenever an attack runs.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace BetterAttack
{
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public sealed class BetterAttackPlugin : BaseUnityPlugin
    {
        private const string PluginGuid = "Solletra.BetterAttack";
        private const string PluginName = "BetterAttack";
        private const string PluginVersion = "1.0.0";

        /// <summary>
        /// These are static so the static replacement methods can read them; they stay null until
        /// Awake binds them.
        /// </summary>
        internal static ConfigEntry<float> ShovelEnemyRange;
        internal static ConfigEntry<float> KnifeEnemyRange;

        private void Awake()
        {
            ShovelEnemyRange = Config.Bind(
                "Attack Range",
                "Shovel Enemy Range",
                1.5f,
                "삽의 몬스터 공격 거리(미터). 플레이어 공격 거리는 기본값으로 유지됩니다.");
            KnifeEnemyRange = Config.Bind(
                "Attack Range",
                "Knife Enemy Range",
                0.75f,
                "식칼의 몬스터 공격 거리(미터). 플레이어 공격 거리는 기본값으로 유지됩니다.");

            // PatchAll applies every [HarmonyPatch] class in this assembly, which here means both
            // transpilers below.
            new Harmony(PluginGuid).PatchAll(typeof(BetterAttackPlugin).Assembly);
            Logger.LogInfo("BetterAttack loaded: extended shovel and knife reach applies to enemies only.");
        }

        /// <summary>
        /// The parameter list matches the replaced SphereCastAll overload exactly, so the arguments
        /// the game already pushed onto the stack fit this call unchanged.
        /// </summary>
        internal static RaycastHit[] SphereCastForShovel(
            Vector3 origin,
            float radius,
            Vector3 direction,
            float vanillaDistance,
            int layerMask,
            QueryTriggerInteraction query)
        {
            // Mathf.Max stops a small config value from shortening reach: with a game distance of
            // 1.0, a setting of 1.5 casts 1.5, while a setting of 0.5 still casts 1.0.
            float extendedDistance = Mathf.Max(vanillaDistance, ShovelEnemyRange.Value);
            return KeepEnemyHitsBeyondVanillaRange(
                origin,
                radius,
                direction,
                vanillaDistance,
                extendedDistance,
                layerMask,
                query);
        }

        internal static RaycastHit[] SphereCastForKnife(
            Vector3 origin,
            float radius,
            Vector3 direction,
            float vanillaDistance,
            int layerMask,
            QueryTriggerInteraction query)
        {
            float extendedDistance = Mathf.Max(vanillaDistance, KnifeEnemyRange.Value);
            return KeepEnemyHitsBeyondVanillaRange(
                origin,
                radius,
                direction,
                vanillaDistance,
                extendedDistance,
                layerMask,
                query);
        }

        private static RaycastHit[] KeepEnemyHitsBeyondVanillaRange(
            Vector3 origin,
            float radius,
            Vector3 direction,
            float vanillaDistance,
            float extendedDistance,
            int layerMask,
            QueryTriggerInteraction query)
        {
            RaycastHit[] hits = Physics.SphereCastAll(
                origin,
                radius,
                direction,
                extendedDistance,
                layerMask,
                query);
            // The result can never hold more than hits.Length entries, so that length is used as
            // the capacity.
            List<RaycastHit> results = new List<RaycastHit>(hits.Length);

            for (int i = 0; i < hits.Length; i++)
            {
                bool isEnemyCollider = hits[i].transform != null &&
                    hits[i].transform.GetComponent<EnemyAICollisionDetect>() != null;
                // With a game distance of 1.0, a wall hit at 1.2 is dropped, an enemy hit at 1.2
                // is kept, and any hit at 0.8 is kept; the hits keep the order SphereCastAll
                // returned them in.
                if (hits[i].distance <= vanillaDistance || isEnemyCollider)
                {
                    results.Add(hits[i]);
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Yields every instruction unchanged except plain call instructions targeting this exact
        /// SphereCastAll overload, whose operand is swapped for the replacement method. If no such
        /// call exists, the method body comes back as it was.
        /// </summary>
        internal static IEnumerable<CodeInstruction> ReplaceSphereCast(
            IEnumerable<CodeInstruction> instructions,
            MethodInfo replacement)
        {
            // The lookup uses the exact parameter types, so calls to other SphereCastAll overloads
            // are not matched.
            MethodInfo sphereCast = AccessTools.Method(
                typeof(Physics),
                "SphereCastAll",
                new[]
                {
                    typeof(Vector3),
                    typeof(float),
                    typeof(Vector3),
                    typeof(float),
                    typeof(int),
                    typeof(QueryTriggerInteraction)
                });

            foreach (CodeInstruction instruction in instructions)
            {
                if (instruction.opcode == OpCodes.Call &&
                    instruction.operand is MethodInfo called &&
                    called == sphereCast)
                {
                    instruction.operand = replacement;
                }

                yield return instruction;
            }
        }
    }

    [HarmonyPatch(typeof(Shovel), "HitShovel")]
    internal static class ShovelRangePatch
    {
        /// <summary>
        /// Harmony finds this method by its name, Transpiler.
        /// </summary>
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // The replacement is looked up by its name string, so renaming SphereCastForShovel
            // would pass null as the replacement operand.
            return BetterAttackPlugin.ReplaceSphereCast(
                instructions,
                AccessTools.Method(typeof(BetterAttackPlugin), "SphereCastForShovel"));
        }
    }

    [HarmonyPatch(typeof(KnifeItem), "HitKnife")]
    internal static class KnifeRangePatch
    {
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            return BetterAttackPlugin.ReplaceSphereCast(
                instructions,
                AccessTools.Method(typeof(BetterAttackPlugin), "SphereCastForKnife"));
        }
    }
}
