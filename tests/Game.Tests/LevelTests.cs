/*
 * Plays Niveau0002 directly and checks spawning, striking, combos, lives, pausing, retry, skins
 * and hit effects, plus a particle emitter and a trail mesh built by hand. Play loads the scene
 * without calling Start, so each test calls Start first. Skeletons returns the living simple
 * enemies sorted by x, so index 0 is the leftmost. Strike taps one through the camera and polls
 * until it dies. Results count as loaded when the log names ScoringLevel or the scene is loaded.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A level (not "Niveau0001", the tutorial), played with taps aimed through the camera at
    /// where the skeletons are.
    /// </summary>
    public class LevelTests : PlayerTest
    {
        private LevelWaveControler Play(int seconds)
        {
            SceneManager.LoadScene("Niveau0002");
            // Whole seconds only; the returned controller is the one of the freshly loaded level.
            Run("wait " + seconds);
            return UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
        }

        private static EnemySimple[] Skeletons()
        {
            return UnityEngine.Object.FindObjectsOfType<EnemySimple>().Where(e => !e.IsDead()).OrderBy(e => e.transform.position.x).ToArray();
        }

        private void Strike(BaseEnemy skeleton)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(skeleton.transform.position);
            Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
            // Polls up to 40 times at 0.05 s, two seconds, for the death; a miss just ends at the
            // limit without failing here.
            for (int i = 0; i < 40 && !skeleton.IsDead(); i++)
            {
                Run("wait 0.05");
            }
        }

        private bool ResultsLoaded()
        {
            return Logged("'ScoringLevel'") || SceneManager.GetSceneByName("ScoringLevel").isLoaded;
        }

        [Fact]
        public void TheLevelStartsWithTheNinjaTheScrollAndSkeletonsWalkingDown()
        {
            Start();
            Play(1);
            Assert.Contains("Ninja(Clone)", Player.Dump());
            Run("wait 4");
            string dump = Player.Dump();
            // Counts the dump lines holding Pawn(Clone): three skeletons have appeared after 5 s.
            Assert.Equal(3, dump.Split('\n').Count(line => line.Contains("Pawn(Clone)")));
            Assert.Contains("Portal(Clone)", dump);
            Run("wait 2");
            float y = Skeletons()[0].transform.position.y;
            Run("wait 1");
            Assert.Equal(3, Skeletons().Length);
            // In one second the leftmost skeleton moves down by more than 20 units.
            Assert.True(Skeletons()[0].transform.position.y < y - 20f);
        }

        [Fact]
        public void TapsStrikeSkeletonsInAPerfectComboAndTheirSkullsScore()
        {
            Start();
            Play(7);
            EnemySimple[] row = Skeletons();
            Strike(row[0]);
            Strike(row[1]);
            // A second strike in a row shows the "x2" multiplier.
            Assert.Contains("\"x2\"", Player.Dump());
            Strike(row[2]);
            Assert.Contains("PerfectCombo_20(Clone)", Player.Dump());
            Run("wait 2");
            // 10, 2 x 10 and 3 x 10 in the combo, and 6 skulls for the perfect combo.
            Assert.Contains("ScoreLabel \"66\"", Player.Dump());
            Assert.Equal(1, SaveManager.GetAchievements()[11].CurentValue);
        }

        [Fact]
        public void TheShieldTakesTheFirstSkeletonAtTheBottom()
        {
            Start();
            // Set before Play so the level starts with the heart shield.
            GlobalsVariables.NeedShield = true;
            LevelWaveControler level = Play(3);
            Assert.Contains("HeartShield", Player.Dump());
            Run("wait 19");
            // By now the first skeleton has reached the bottom; the shield took it, lives stay 3
            // and the shield is gone.
            Assert.Equal(3, level.GetLifePoint());
            Assert.DoesNotContain("HeartShield", Player.Dump());
        }

        [Fact]
        public void EachSkeletonAtTheBottomCostsALifeAndTheLastLosesTheLevel()
        {
            Start();
            LevelWaveControler level = Play(21);
            // At 21 s one skeleton has reached the bottom, costing one of three lives and removing
            // Heart3.
            Assert.Equal(2, level.GetLifePoint());
            Assert.DoesNotContain("Heart3", Player.Dump());
            Run("wait 40");
            Assert.Equal(0, level.GetLifePoint());
            // Forty seconds more and every life is gone, so the level is ENDING and the results
            // load.
            Assert.Equal(LevelState.ENDING, level.State);
            Assert.True(ResultsLoaded());
        }

        [Fact]
        public void ClearingEveryWaveWinsAndLoadsTheResults()
        {
            Start();
            LevelWaveControler level = Play(6);
            ScoreRoot score = UnityEngine.Object.FindObjectOfType<ScoreRoot>();
            for (int i = 0; i < 60 && !ResultsLoaded(); i++)
            {
                // Each round strikes every living skeleton, leftmost first, for up to 60 rounds.
                Array.ForEach(Skeletons(), Strike);
                Run("wait 1");
            }
            Assert.True(ResultsLoaded());
            // No life lost, and the score is at least 60.
            Assert.Equal(3, level.GetLifePoint());
            Assert.True(score.GetScore() >= 60);
        }

        [Fact]
        public void TheWalkSoundOfTheWaveIsReleasedOnceStarted()
        {
            Start();
            Play(7);
            // TryPlayWalkSound is called by name through SendMessage, and the log must show the
            // event both started and released.
            Skeletons()[0].SendMessage("TryPlayWalkSound");
            Run("wait 0.05");
            Assert.True(Logged("FMOD: start event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Walk"));
            Assert.True(Logged("FMOD: release event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Walk"));
        }

        [Fact]
        public void PauseFreezesTheLevelAndResumeGoesOn()
        {
            Start();
            Play(7);
            Transform skeleton = Skeletons()[0].transform;
            Run("click PauseButton", "wait 1");
            float y = skeleton.position.y;
            Run("wait 2");
            // Paused, the skeleton's y does not change over 2 s.
            Assert.Equal(y, skeleton.position.y);
            Run("click ResumeButton", "wait 1");
            Assert.True(skeleton.position.y < y);
        }

        [Fact]
        public void RetryFromThePauseMenuStartsTheLevelAgainWithFullLives()
        {
            Start();
            LevelWaveControler level = Play(21);
            Assert.Equal(2, level.GetLifePoint());
            Run("click PauseButton", "wait 0.5", "click RetryButton", "wait 1");
            LevelWaveControler again = UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
            // Retry builds a new controller in the same scene, with all 3 lives back.
            Assert.NotSame(level, again);
            Assert.Equal("Niveau0002", SceneManager.GetActiveScene().name);
            Assert.Equal(3, again.GetLifePoint());
        }

        [Fact]
        public void TheNinjaWearsTheEquippedSkinAndHitEffect()
        {
            Start();
            // Skin and hit effect go into the save before Play, so the level builds the ninja with
            // them: Skin105 brings NinjetteVisual and effect 2 brings Hit02.
            ObscuredPrefs.SetString("Skin", "Skin105");
            SaveManagerFX.SetCurent(2);
            Play(7);
            Strike(Skeletons()[0]);
            string dump = Player.Dump();
            Assert.Contains("Skin105(Clone)", dump);
            Assert.Contains("NinjetteVisual", dump);
            Assert.Contains("Hit02(Clone)", dump);
        }

        [Fact]
        public void ARandomEmitterSwitchedOffAndOnEmitsAgain()
        {
            Start();
            ParticleRandomEmitter emitter = new GameObject("Emitter").AddComponent<ParticleRandomEmitter>();
            ParticleSystem effect = emitter.gameObject.AddComponent<ParticleSystem>();
            ParticleSystem.EmissionModule emission = effect.emission;
            // A rate over time of 0 means only the emitter itself produces particles.
            emission.rateOverTime = 0f;
            // PrefabTable.Set takes name and value pairs; delayRange (1, 1) fixes the delay at
            // exactly one second.
            PhonePlayer.PrefabTable.Set(emitter, "pSystem", effect, "delayRange", new Vector2(1f, 1f), "emit", true);
            Run("wait 0.5");
            // Switched off after 0.5 s, before its one-second delay; switched on again, 1.5 s
            // later exactly one particle exists.
            PhonePlayer.PrefabTable.Set(emitter, "emit", false);
            Run("wait 0.5");
            PhonePlayer.PrefabTable.Set(emitter, "emit", true);
            Run("wait 1.5");
            Assert.Equal(1, effect.particleCount);
        }

        [Fact]
        public void ATrailOfThreePointsIsARibbonOfTwoQuadsInOrder()
        {
            Start();
            GameObject trail = new GameObject("Trail");
            trail.AddComponent<MeshRenderer>();
            MeshFilter filter = trail.AddComponent<MeshFilter>();
            NinjaTrailRenderer renderer = trail.AddComponent<NinjaTrailRenderer>();
            renderer.space = Space.World;
            // Width 1 with normal forward places vertices 1 unit either side of the line in world
            // space.
            renderer.width = 1f;
            renderer.normal = Vector3.forward;
            for (int i = 0; i < 3; i++)
            {
                renderer.points.Add(new GameObject("Point" + i).transform);
                renderer.points[i].position = new Vector3(i * 2f, 0f, 0f);
            }
            renderer.RedrawLine();
            Vector3[] vertices = filter.mesh.vertices;
            // Each segment has its own four vertices, two per end, so points at x 0, 2 and 4 give
            // 0, 0, 2, 2 then 2, 2, 4, 4.
            Assert.Equal(new[] { 0f, 0f, 2f, 2f, 2f, 2f, 4f, 4f }, vertices.Take(8).Select(v => v.x));
            Assert.All(vertices.Take(8), v => Assert.Equal(1f, Mathf.Abs(v.y), 3));
            // Two triangles per quad, (0, 2, 1) and (1, 2, 3), with the second quad offset by 4.
            Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 4, 6, 5, 5, 6, 7 }, filter.mesh.triangles.Take(12));
        }
    }
}
