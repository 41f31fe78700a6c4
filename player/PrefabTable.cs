/*
 * Builds the prefabs that Load is asked for by path and keeps each one, so later loads of the same
 * path return the same object. Build maps three fixed paths, and any path under "Ninja/Skin/", to
 * a builder. Each builder hands Engine.Prefab a lambda that adds components to the new object and
 * fills their fields, often by name through Set. The ninja builder nests the others: it creates
 * the combo feedback, skull, kunai, effect and aura prefabs and stores them on its Ninja
 * component. Sprites come from Resources under "Sprites/".
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace PhonePlayer
{
    /// <summary>
    /// The prefabs that Resources.Load names, built once each as assets of the stand-in engine.
    /// </summary>
    public static class PrefabTable
    {
        /// <summary>
        /// Hit effects and auras the ninja holds, by SaveManagerFX id (aura 0 is none).
        /// </summary>
        public const int FxCount = 6;

        /// <summary>
        /// Keyed by the exact path string; nothing in this class removes entries.
        /// </summary>
        private static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object prefab;
            // A path Build doesn't know gives null, which is returned but not stored, so each
            // later call for it runs Build again.
            if (!s_prefabs.TryGetValue(path, out prefab) && (prefab = Build(path)) != null)
            {
                s_prefabs[path] = prefab;
            }
            return prefab;
        }

        private static GameObject Build(string path)
        {
            switch (path)
            {
                case "Ninja/Ninja":
                    return Ninja();
                case "FX/PerfectCombo_20":
                    return Fx("PerfectCombo_20", 1f, false);
                case "FX/HitBottom01_10":
                    return Fx("HitBottom01_10", 1f, true);
            }
            // The prefix is 11 characters long, so "Ninja/Skin/Red" builds the skin "Red"; any
            // other unknown path gives null.
            return path.StartsWith("Ninja/Skin/") ? Skin(path.Substring(11)) : null;
        }

        /// <summary>
        /// An effect that deactivates itself (pooled) or is destroyed once its lifetime is over.
        /// </summary>
        internal static GameObject Fx(string name, float lifetime, bool destroy)
        {
            // The lifetime and the destroy flag go into AutomaticDestroy's fields by name:
            // Fx("Smoke", 0.5f, true) sets m_lifetime to 0.5 and m_Destroy to true.
            return Engine.Prefab(name, go => Set(go.AddComponent<AutomaticDestroy>(), "m_lifetime", lifetime, "m_Destroy", destroy));
        }

        /// <summary>
        /// Sets serialized fields by name, as the inspector does: pairs of name and value.
        /// </summary>
        public static void Set(object target, params object[] fields)
        {
            // Reads the array as name, value pairs, so its length must be even: with an odd
            // length, fields[i + 1] runs past the end and throws.
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Finds public and non-public instance fields of the target's runtime type; a name
                // with no such field makes GetField return null and SetValue throw, and each value
                // must be assignable to its field's type.
                target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
            }
        }

        private static GameObject Child(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local position, so it sits on its parent rather than
            // holding its old world position.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static Sprite Art(string name)
        {
            return Resources.Load<Sprite>("Sprites/" + name);
        }

        /// <summary>
        /// The ninja: a trigger circle the size of its body, its visual, trail, slash line and
        /// the effects it pools.
        /// </summary>
        private static GameObject Ninja()
        {
            return Engine.Prefab("Ninja", go =>
            {
                CircleCollider2D body = go.AddComponent<CircleCollider2D>();
                body.radius = 6f;
                body.isTrigger = true;
                Rigidbody2D rigidbody = go.AddComponent<Rigidbody2D>();
                Ninja ninja = go.AddComponent<Ninja>();
                // The slide curve rises from 0 at time 0 to 1 at time 0.7.
                ninja.SlideCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1f));
                ninja.ComboPrefab = ComboFeedback();
                ninja.Skull = Engine.Prefab("Skull", skull => Set(skull.AddComponent<SkullCollectable>(), "waitBeforeDestroy", 0.1f));
                ninja.BrokenHeart = Fx("BrokenHeart", 1f, true);
                ninja.BrokenShield = Fx("BrokenShield", 1f, true);
                ninja.Smoke = Fx("Smoke", 0.5f, true);
                ninja.SkullDestroyFX = Fx("SkullDestroy", 0.3f, false);
                ninja.clickFX = Fx("ClickFX", 0.3f, false);
                ninja.KunaiPrefb = Engine.Prefab("Kunai", kunai =>
                {
                    NinjaKunai throwing = kunai.AddComponent<NinjaKunai>();
                    throwing.Speed = 250f;
                    throwing.Visual = kunai.AddComponent<SpriteRenderer>();
                    kunai.AddComponent<CircleCollider2D>().isTrigger = true;
                    kunai.AddComponent<Rigidbody2D>();
                });
                ninja.EnemyHits = new List<GameObject>();
                ninja.Aura = new List<GameObject>();
                // Index i is also the effect id: with FxCount 6 this adds Hit00 to Hit05 and
                // Aura00 to Aura05, "D2" padding each number to two digits, so EnemyHits[i] and
                // Aura[i] share id i.
                for (int i = 0; i < FxCount; i++)
                {
                    ninja.EnemyHits.Add(Fx("Hit" + i.ToString("D2"), 0.3f, false));
                    ninja.Aura.Add(Engine.Prefab("Aura" + i.ToString("D2"), aura =>
                    {
                        aura.AddComponent<SpriteRenderer>();
                        aura.AddComponent<RendererDepthModifier>();
                    }));
                }

                GameObject visual = Child("Visual", go);
                visual.AddComponent<SpriteRenderer>();
                ninja.Visual = visual.AddComponent<NinjaVisual>();
                ninja.Visual.RotationRoot = visual;
                ninja.OverPoweredFX = Child("OverPowered", go).AddComponent<ParticleSystem>();
                ParticleSystem.MainModule main = ninja.OverPoweredFX.main;
                // The module is read into a local before its property is set; playOnAwake off
                // keeps the effect from starting when the ninja is created.
                main.playOnAwake = false;

                GameObject fx = Child("VisualFX", go);
                ninja.VisualFX = fx.AddComponent<NinjaVisualFX>();
                GameObject trail = Child("Trail", fx);
                GameObject line = Child("Line", fx);
                NinjaLine slash = line.AddComponent<NinjaLine>();
                Set(slash, "lineRenderer", line.AddComponent<LineRenderer>(), "duration", 0.3f);
                // VisualFX shares the Rigidbody2D added to the root, and gets the Trail child's
                // renderer and transform, the slash line and 10 water splashes per second.
                Set(ninja.VisualFX, "rgdBody2D", rigidbody, "Trail", trail.AddComponent<TrailRenderer>(), "TrailTransform", trail.transform, "Line", slash, "waterSplashPerSeconds", 10f);
            });
        }

        /// <summary>
        /// The "xN" that pops over a skeleton struck in a combo, then fades out and is destroyed.
        /// </summary>
        private static GameObject ComboFeedback()
        {
            return Engine.Prefab("ComboFeedback", go =>
            {
                GameObject label = Child("Text", go);
                // "one" stays at 1 and drives both scales; "fade" falls from 1 to 0 and drives
                // both the text and the outline alpha.
                AnimationCurve one = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
                AnimationCurve fade = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
                // The Text and Outline sit on the "Text" child, not on the root that holds
                // ComboFeedback; every field is set by name.
                Set(go.AddComponent<ComboFeedback>(), "comboCount", label.AddComponent<Text>(), "textOutline", label.AddComponent<Outline>(),
                    "textTransform", label.transform, "textAlphaCurve", fade, "outlineAlphaCurve", fade, "scaleXCurve", one, "scaleYCurve", one,
                    "positionYCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), "scaleMultiplier", 1f, "positionMultiplier", 20f,
                    "animationDuration", 0.6f, "delayAtEnd", 0.2f, "destroyOnEnd", true);
            });
        }

        /// <summary>
        /// A skin: one placeholder sprite per state, its gradients and the ground trail it leaves.
        /// </summary>
        private static GameObject Skin(string name)
        {
            return Engine.Prefab(name, go =>
            {
                NinjaSkin skin = go.AddComponent<NinjaSkin>();
                // Each state list holds one sprite, found as the skin name plus a suffix: the skin
                // "Red" loads Sprites/Red_Idle.
                skin.IdleSprites = new List<Sprite> { Art(name + "_Idle") };
                skin.DashSprites = new List<Sprite> { Art(name + "_Dash") };
                skin.SlideSprite = new List<Sprite> { Art(name + "_Slide") };
                skin.StrikeSprites = new List<Sprite> { Art(name + "_Strike") };
                skin.Shuriken = Art(name + "_Shuriken");
                // Both gradients keep a new Gradient's default values.
                skin.TrailGradient = new Gradient();
                skin.lineGradient = new Gradient();
                // Each skin gets its own ground trail prefab, named after it, whose TrailRenderer
                // lasts 0.5 and is handed to a TrailNinjaGround.
                skin.TrailGroundSpecific = Engine.Prefab(name + "_TrailGround", trail =>
                {
                    TrailRenderer renderer = trail.AddComponent<TrailRenderer>();
                    renderer.time = 0.5f;
                    Set(trail.AddComponent<TrailNinjaGround>(), "trailRenderer", renderer);
                });
            });
        }
    }
}
