using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class TutorialEndlessTests : PlayerTest
    {
        private readonly ITestOutputHelper m_out;
        public TutorialEndlessTests(ITestOutputHelper output) { m_out = output; }

        private void Show(string what)
        {
            Tuto t = UnityEngine.Object.FindObjectOfType<Tuto>();
            string s = what + " t=" + Time.time + " step=" + typeof(Tuto).GetField("m_tutoStep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(t)
                + " state=" + t.State + " ninja=" + t.Ninja.transform.position + " " + t.Ninja.State + " life=" + t.GetLifePoint() + " scenes=" + SceneManager.sceneCount + " exc=" + UnityEngine.StandIn.Engine.Log.Count(l => l.Contains("Exception")) + " " + UnityEngine.StandIn.Engine.Log.LastOrDefault(l => l.Contains("Exception"));
            foreach (EnemySimple e in UnityEngine.Object.FindObjectsOfType<EnemySimple>())
                s += "\n  enemy " + e.transform.position + " dead=" + e.IsDead() + " screen=" + Camera.main.WorldToScreenPoint(e.transform.position);
            foreach (GameObject p in t.Pointer)
                s += "\n  pointer " + p.activeSelf + " " + p.transform.position;
            m_out.WriteLine(s);
        }

        private void Tap(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
        }

        [Fact]
        public void ExploreEndless()
        {
            Start();
            Run("wait 1", "click SwapRight", "wait 1", "click EndlessButton", "wait 1");
            LevelWaveControler t = UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
            for (int k = 0; k < 200 && t != null; k++)
            {
                if (k % 5 == 0) m_out.WriteLine("k" + k + " t=" + Time.time + " wave=" + typeof(LevelWaveControler).GetField("m_currentWaveID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(t) + " " + t.State + " life=" + t.GetLifePoint() + " exc=" + UnityEngine.StandIn.Engine.Log.Count(l => l.Contains("Exception")) + " " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Select(e => e.name + e.transform.position)));
                if (t.State == LevelState.ENDING) { Run("wait 10"); break; }
                if (k < 100) foreach (BaseEnemy e in UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Where(x => !x.IsDead() && x.ViewportPosition().y < 0.9f)) { Tap(e.transform.position); Run("wait 0.4"); }
                Run("wait 0.2");
            }
            m_out.WriteLine(Player.Dump());
            m_out.WriteLine(string.Join("\n", UnityEngine.StandIn.Engine.Log.Where(l => l.Contains("Error") || l.Contains("Exception") || l.Contains("eaderboard") || l.Contains("Social"))));
        }

        [Fact]
        public void Explore()
        {
            Start();
            Run("wait 1", "click StoryButton", "wait 16", "click BG", "wait 1");
            for (int k = 0; k < 200; k++)
            {
                Tuto t = UnityEngine.Object.FindObjectOfType<Tuto>();
                if (t == null) { m_out.WriteLine("gone " + SceneManager.GetActiveScene().name); break; }
                if (t.State == LevelState.ENDING) { Run("wait 10", "click NextButton", "wait 3"); m_out.WriteLine(Player.Dump()); m_out.WriteLine(SaveManager.GetInformation("Niveau0001")?.StarCount + " stars; " + string.Join("\n", UnityEngine.StandIn.Engine.Log.Where(l => l.Contains("Error") || l.Contains("Exception") || l.Contains("eaderboard") || l.Contains("Social")))); break; }
                int step = (int)typeof(Tuto).GetField("m_tutoStep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(t);
                if (k % 5 == 0) Show("k" + k + " wave=" + typeof(LevelWaveControler).GetField("m_currentWaveID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(t));
                if (SceneManager.GetSceneByName("PresentMobs").isLoaded) { Run("wait 1", "click BG", "wait 0.5"); continue; }
                EnemySimple e = UnityEngine.Object.FindObjectsOfType<EnemySimple>().Where(x => !x.IsDead()).OrderBy(x => x.transform.position.y).FirstOrDefault();
                if ((step == 4 || step == 5) && t.Pointer[0].activeSelf) { Show("tap pointer"); Tap(t.Pointer[0].transform.position); }
                else if (step < 2 && e != null && t.Ninja.State != NinjaState.Dashing && e.ViewportPosition().y < 0.8f) Tap(e.transform.position);
                Run("wait 0.2");
            }
        }
    }
}
