/*
 * Plays enemy, decor and kunai levels by loading a scene after Start, waiting, then tapping world
 * positions turned into screen coordinates through the main camera. Living keeps only enemies that
 * are not dead, so each check sees just the survivors of earlier taps. Play returns the level's
 * LevelWaveControler for reading lives and state. Several tests poll in bounded loops rather than
 * relying on a fixed wait, for an enemy to dig, to come back or to die.
 */
using System;
using System.Linq;
using PhonePlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The levels of the other enemy kinds, the decor level and the kunai time level, played with
    /// taps aimed through the camera.
    /// </summary>
    public class EnemyTests : PlayerTest
    {
        private LevelWaveControler Play(string level, float seconds)
        {
            // Start runs before the level is loaded, so the game and its save are ready; seconds
            // is how long the level plays before its controller is looked up.
            Start();
            SceneManager.LoadScene(level);
            // Invariant formatting keeps 0.5 written as "0.5" even under cultures that use a
            // decimal comma.
            Run(FormattableString.Invariant($"wait {seconds}"));
            return UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
        }

        private static T[] Living<T>() where T : BaseEnemy
        {
            // FindObjectsOfType also returns enemies that are still present but dead, so those are
            // filtered out.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(e => !e.IsDead()).ToArray();
        }

        private void Tap(Vector3 world, float wait = 1f)
        {
            // Only x and y go into the tap command; the depth that WorldToScreenPoint returns in z
            // is dropped.
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"), FormattableString.Invariant($"wait {wait}"));
        }

        private void Tap(string name, float wait = 1f)
        {
            // GameObject.Find by name, so the named object must exist and be active in the scene.
            Tap(GameObject.Find(name).transform.position, wait);
        }

        private static Vector3 NinjaAt()
        {
            return UnityEngine.Object.FindObjectOfType<Ninja>().transform.position;
        }

        [Fact]
        public void TheShieldBreaksAtTheFirstStrikeAndTheSecondKillsAndCountsItsAchievement()
        {
            Play("Niveau0003", 6);
            EnemyShield enemy = Living<EnemyShield>().Single();
            // The first tap aims 30 units above the enemy and the second 30 below: the first
            // strike only removes the shield (ShieldHolder leaves the dump) and the second kills.
            Tap(enemy.transform.position + new Vector3(0f, 30f, 0f));
            Assert.False(enemy.IsDead());
            Assert.DoesNotContain("ShieldHolder", Player.Dump());
            Tap(enemy.transform.position - new Vector3(0f, 30f, 0f));
            Assert.True(enemy.IsDead());
            Run("wait 1");
            // The extra second lets the kill be recorded in achievement index 2.
            Assert.Equal(1, SaveManager.GetAchievements()[2].CurentValue);
        }

        [Fact]
        public void AStruckBombExplodesAndHurtsTheNinja()
        {
            LevelWaveControler level = Play("Niveau0004", 6);
            // Waiting 0.6 s after the tap catches the BombBurst effect while it is still on
            // screen.
            Tap(Living<EnemyBomb>().Single().transform.position, 0.6f);
            Assert.Contains("BombBurst(Clone)", Player.Dump());
            Run("wait 2");
            Assert.Empty(Living<EnemyBomb>());
            // Lives start at 3, so the blast costs exactly one.
            Assert.Equal(2, level.GetLifePoint());
            Assert.Equal(1, SaveManager.GetAchievements()[9].CurentValue);
        }

        [Fact]
        public void SpectresStruckInOrderDieOneByOneOutOfOrderAllDieAndHitTheNinja()
        {
            LevelWaveControler level = Play("Niveau0006", 6);
            // Sorted by Order, so index 0 is first in the sequence and index 2 is struck out of
            // turn.
            EnemySpectre[] spectres = Living<EnemySpectre>().OrderBy(e => e.Order).ToArray();
            Tap(spectres[0].transform.position);
            // Striking the first in order kills only it, leaving two of three.
            Assert.Equal(2, Living<EnemySpectre>().Length);
            // Striking the last while the middle one lives kills all that remain and hits the
            // ninja, leaving 2 lives.
            Tap(spectres[2].transform.position, 2.5f);
            Assert.Empty(Living<EnemySpectre>());
            Assert.Equal(2, level.GetLifePoint());
        }

        [Fact]
        public void TheDiggerIsImmuneWhileBuriedThenSurfaces()
        {
            Play("Niveau0009", 5);
            EnemiesDigger digger = Living<EnemiesDigger>().Single();
            Animator animator = digger.GetComponent<Animator>();
            // Polls up to 100 times at 0.05 s, at most 5 s, until Digging turns on.
            for (int i = 0; i < 100 && !animator.GetBool("Digging"); i++)
            {
                Run("wait 0.05");
            }
            // Struck while buried, the digger survives; a second later Digging is off and the next
            // tap kills.
            Tap(digger.transform.position, 0.5f);
            Assert.False(digger.IsDead());
            Run("wait 1");
            Assert.False(animator.GetBool("Digging"));
            Tap(digger.transform.position);
            Assert.True(digger.IsDead());
        }

        [Fact]
        public void TheSpearStrikesFirstUnlessTheBodyWasPredashed()
        {
            LevelWaveControler level = Play("Niveau0011", 6);
            Enemy_Lancer lancer = Living<Enemy_Lancer>().Single();
            // This first tap dashes the ninja to that point, so the next tap on the lancer kills
            // it: the predashed case.
            Tap(new Vector3(-60f, 110f, 0f));
            Tap(lancer.transform.position);
            Assert.True(lancer.IsDead());
            // Waits up to 20 x 0.5 s for the next lancer to appear.
            for (int i = 0; i < 20 && Living<Enemy_Lancer>().Length == 0; i++)
            {
                Run("wait 0.5");
            }
            lancer = Living<Enemy_Lancer>().Single();
            // Without the predash the spear strikes first: the lancer survives and the ninja loses
            // one life.
            Tap(lancer.transform.position);
            Assert.False(lancer.IsDead());
            Run("wait 1");
            Assert.Equal(2, level.GetLifePoint());
        }

        [Fact]
        public void AGraveComesWithItsPatternAndAStrikeBreaksIt()
        {
            Play("Niveau0012", 6);
            EnemiesGrave grave = Living<EnemiesGrave>().Single();
            Tap(grave.transform.position);
            Assert.True(grave.IsDead());
        }

        [Fact]
        public void TheMageCannotBeHurtWhileSummoningAndFallsWhenThePentacleIsCleared()
        {
            Play("Niveau0005", 3.5f);
            EnemyMage mage = UnityEngine.Object.FindObjectOfType<EnemyMage>();
            // At 3.5 s the mage is summoning, so the tap leaves it alive with its first shield
            // effect still playing.
            Tap(mage.transform.position);
            Assert.False(mage.IsDead());
            Assert.True(mage.ShieldFX[0].IsAlive());
            // Up to 30 rounds of striking every living EnemySimple until the mage falls.
            for (int i = 0; i < 30 && !mage.IsDead(); i++)
            {
                Array.ForEach(Living<EnemySimple>(), e => Tap(e.transform.position, 0.5f));
                Run("wait 0.5");
            }
            Assert.True(mage.IsDead());
        }

        [Fact]
        public void AFailedPentacleCostsALife()
        {
            LevelWaveControler level = Play("Niveau0005", 9);
            // Left untouched for 9 s the level reaches PENTACLE_FAILED; 5 s later one life is
            // gone.
            Assert.Equal(LevelState.PENTACLE_FAILED, level.State);
            Run("wait 5");
            Assert.Equal(2, level.GetLifePoint());
        }

        [Fact]
        public void APentacleWaveCountsTheEnemiesOfItsOwnPatterns()
        {
            Play("Niveau0005", 1);
            WaveManager manager = UnityEngine.Object.FindObjectOfType<WaveManager>();
            WaveInformation info = new WaveInformation { PatternNames = new System.Collections.Generic.List<string> { "0002", "0001" } };
            // The expected 4 is counted from the enemies of patterns "0002" and "0001" given here,
            // not from the level's own waves.
            Assert.Equal(4, manager.CreateWave(info, manager.transform, LevelType.Pentacle, 5f).MaxEnemiesCount);
        }

        [Fact]
        public void SmoothDecorWobbles()
        {
            Play(SceneTable.DecorLevel, 4.5f);
            // The 0.45 s wait catches the bush while it is still wobbling.
            Tap("Bush", 0.45f);
            // localRotation.z is a quaternion component, nonzero whenever there is any turn about
            // z.
            Assert.NotEqual(0f, GameObject.Find("Bush").transform.localRotation.z);
        }

        [Fact]
        public void SolidDecorIsShoved()
        {
            Play(SceneTable.DecorLevel, 4.5f);
            Tap("Rock", 0.45f);
            // The Visual child is pushed off its zero position while the parent stays.
            Assert.NotEqual(Vector3.zero, GameObject.Find("Rock/Visual").transform.localPosition);
        }

        [Fact]
        public void StopperDecorBouncesTheNinjaBack()
        {
            Play(SceneTable.DecorLevel, 4.5f);
            Tap("Wall");
            // Bounced back, the ninja ends with y between -55 and 0.
            Assert.InRange(NinjaAt().y, -55f, 0f);
        }

        [Fact]
        public void DangerousDecorHitsTheNinja()
        {
            LevelWaveControler level = Play(SceneTable.DecorLevel, 4.5f);
            Tap("Spikes", 2.5f);
            Assert.Equal(2, level.GetLifePoint());
        }

        [Fact]
        public void TheFleauAppearsAfterItsDelay()
        {
            Play(SceneTable.DecorLevel, 1);
            // At 1 s the Fleau's Visual child is still inactive; one second more and it is shown.
            Assert.False(GameObject.Find("Fleau").transform.Find("Visual").gameObject.activeSelf);
            Run("wait 1");
            Assert.True(GameObject.Find("Fleau").transform.Find("Visual").gameObject.activeSelf);
        }

        [Fact]
        public void KunaiTimeThrowsKunaisThatKillOrMissAndItsEndBringsTheDashBack()
        {
            Play(SceneTable.KunaiLevel, 5.5f);
            // A tap at 0.1 s shows a Kunai in flight; 0.5 s later it is gone and all three enemies
            // still live, so it missed.
            Tap(new Vector3(80f, -60f, 0f), 0.1f);
            Assert.Contains("Kunai(Clone)", Player.Dump());
            Run("wait 0.5");
            Assert.DoesNotContain("Kunai(Clone)", Player.Dump());
            Assert.Equal(3, Living<EnemySimple>().Length);
            for (int i = 0; i < 10 && Living<EnemySimple>().Length > 0; i++)
            {
                // Up to 10 rounds, each tapping 10 units below every living enemy.
                Array.ForEach(Living<EnemySimple>(), e => Tap(e.transform.position - new Vector3(0f, 10f, 0f), 0.3f));
            }
            // While kunai time lasts, taps throw kunais instead of dashing, so the ninja stays at
            // its start (0, -60, 0).
            Assert.Equal(new Vector3(0f, -60f, 0f), NinjaAt());
            Assert.Empty(Living<EnemySimple>());
            // After 6 s kunai time is over and achievement 10 has counted, so an upward tap moves
            // the ninja again.
            Run("wait 6");
            Assert.Equal(1, SaveManager.GetAchievements()[10].CurentValue);
            Tap(new Vector3(0f, 40f, 0f), 0.5f);
            Assert.True(NinjaAt().y > 0f);
        }
    }
}
