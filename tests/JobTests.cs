/*
 * Plays the game end to end through the inherited helpers of Play, one player task per test: every
 * test starts with Boot or Level, feeds swipes and clicks as text commands through Do, and checks
 * the screen text that Do returns. Alongside the screen, the tests read game state straight from
 * singletons such as BoxManager, LevelManager, UiController and GameManager, and count live
 * objects with All. Tests that call Boot again after playing check what survives a restart: saved
 * stars, unlocked levels and the audio switch. Two tests leave Do and drive EasyTouch.Drag and
 * Engine frames themselves so that they can look at the game between frames.
 */
using System.Linq;
using Ice.Box;
using Ice.Example;
using Ice.UI;
using UnityEngine;
using Xunit;

namespace Ice.Tests
{
    // One test a job, played from the start as a player would.
    public class JobTests : Play
    {
        [Fact]
        public void StartUpLoadsTheMainSceneAndShowsTheStartMenu()
        {
            var screen = Boot();
            // The whole start screen is compared, so it must hold only the start menu and the
            // music, and no LoadingScene object may be left over.
            Assert.Equal("[Start menu] buttons: play\nsounds: music\n", screen);
            Assert.Empty(All<LoadingScene>());
            Assert.NotNull(LevelManager.Instance);
        }

        [Fact]
        public void PlayGivesWayToTheLevelSelectMenu()
        {
            Boot();
            var screen = Do("click play");
            Assert.StartsWith("[Level select]", screen);
            Assert.DoesNotContain("[Start menu]", screen);
        }

        [Fact]
        public void LevelSelectShowsEachLevelAndLoadsOnlyUnlockedOnes()
        {
            Boot();
            var screen = Do("click play");
            Assert.Contains("LEVEL 1: thumb 1, 0 stars\n  LEVEL 2: locked, 0 stars", screen);
            // A locked level ignores the click, and the screen comes back unchanged.
            Assert.Equal(screen, Do("click level 2"));

            screen = Do("click level 1");
            Assert.StartsWith("level 1\n#######\n#M...c#", screen);
            Assert.Contains("[HUD]", screen);
            Assert.DoesNotContain("[Level select]", screen);
            Assert.False(UiController.Instance.LoadingCanvas.gameObject.activeSelf);
        }

        [Fact]
        public void SwipeSlidesTheGroupUntilBlocked()
        {
            Level(1);
            var main = BoxManager.Instance.MainBox;
            var screen = Do("right");
            // In the map row "#M...c#", the main box starts in column 1 and stops in column 4,
            // next to the child box in column 5.
            Assert.Equal((4, 1), Cell(main));
            Assert.Contains("sounds: slide, impact", screen);
            Assert.Contains("Collision", main.GetComponent<Animator>().Triggers);
            Assert.Equal(new Vector3(), Camera.main.transform.position);

            // A diagonal swipe does not move the box.
            Do("upleft");
            Assert.Equal((4, 1), Cell(main));
            // Both drags are queued before any frame runs, and RunUntilStill then plays them out.
            HedgehogTeam.EasyTouch.EasyTouch.Drag(new Vector2(0, 0), new Vector2(0, -100));
            HedgehogTeam.EasyTouch.EasyTouch.Drag(new Vector2(0, 0), new Vector2(-100, 0));
            Engine.RunUntilStill();
            Assert.Equal((4, 4), Cell(main));
        }

        [Fact]
        public void ChildBoxThatIsHitJoinsTheGroup()
        {
            Level(1);
            var child = All<ChildBox>().Single(b => b != BoxManager.Instance.MainBox);
            Do("right");
            // Once hit, the child box lists the main box among its links, so it moves with the
            // group from then on.
            Assert.Contains(BoxManager.Instance.MainBox, child.LinkedBoxBases);
            Do("up");
            Assert.Equal((5, 1), Cell(child));
            Do("left");
            // The left swipe carries the child three columns with the group, from 5 to 2.
            Assert.Equal((2, 1), Cell(child));
        }

        [Fact]
        public void SpikeDestroysTheMainBoxAndOpensTheGameOverMenu()
        {
            Level(2);
            Do("right");
            var screen = Do("right");
            // The comparison uses == with null because a destroyed object still has a reference
            // but compares equal to null, so Assert.Null would fail here.
            Assert.True(BoxManager.Instance.MainBox == null);
            Assert.Contains("[Game over] buttons: retry, levels, previous", screen);
            Assert.Contains("lose", screen);
            Assert.DoesNotContain("[HUD]", screen);
        }

        [Fact]
        public void PushedWoodBoxSlidesOnIntoTheSpikeThatDestroysIt()
        {
            Level(2);
            var wood = All<WoodBox>().Single();
            var screen = Do("right");
            Assert.Equal((3, 1), Cell(BoxManager.Instance.MainBox));
            Assert.True(wood == null);
            // The wood box starts in column 4 of "#M..W..<#"; pushed once, it slides on into the
            // spike in column 7, while the main box stops in column 3.
            Assert.Contains("#..M...<#", screen);
        }

        [Fact]
        public void XBoxCountsCollisionsDownThenOpens()
        {
            Level(3);
            // After three swipes right, the first swipe down brings the X counter to 0, the second
            // removes the X box, and the third completes the level.
            Do("right", "right", "right");
            var screen = Do("down");
            Assert.Contains("counters: X 0", screen);
            Do("down");
            Assert.Empty(All<XBox>());
            Assert.Contains("[Level complete]", Do("down"));
        }

        [Fact]
        public void BoomBoxCountsDownThenExplodesOnItsNeighboursButWallsStand()
        {
            Level(3);
            var walls = All<WallBox>().Length;
            Do("right");
            var screen = Do("right");
            // The second swipe right brings the boom counter to 0 and starts its countdown; the
            // third sets off the explosion.
            Assert.Contains("counters: B 0", screen);
            Assert.Contains("countdown", screen);
            screen = Do("right");
            Assert.Empty(All<BoomBox>());
            Assert.Single(All<ChildBox>());
            // The explosion removes the other child box, but the number of walls stays the same.
            Assert.Equal(walls, All<WallBox>().Length);
            Assert.Contains("#..M..#.#", screen);
            Assert.Contains("sounds: slide, impact, explosion, explosion\n", screen);
        }

        [Fact]
        public void ChangeDirectionTilesTurnTheWoodBoxAndTheGroup()
        {
            Level(4);
            var wood = All<WoodBox>().Single();
            Do("right");
            Assert.Equal((6, 5), Cell(wood));
            var screen = Do("right");
            Assert.Equal((6, 4), Cell(BoxManager.Instance.MainBox));
            Assert.Contains("[Level complete]", screen);
        }

        [Fact]
        public void TeleportGateCarriesTheBoxToItsPairAndSendsItOn()
        {
            Level(5);
            Do("right");
            Assert.Equal((8, 4), Cell(BoxManager.Instance.MainBox));
        }

        [Fact]
        public void EndlessLineWrapsTheBoxToTheFarSide()
        {
            Level(6);
            var screen = Do("left");
            Assert.Equal((18, 1), Cell(BoxManager.Instance.MainBox));
            Assert.Contains("[Level complete]", screen);
        }

        [Fact]
        public void CoveringTheWinPointsSavesStarsAndUnlocksTheNextLevel()
        {
            Level(1);
            var screen = Do("up", "right", "down");
            // This three-move path earns Two stars, and the save then holds 2 stars for level 1
            // and 0 for level 2, which it has just unlocked.
            Assert.Contains("[Level complete] buttons: next, previous, retry, levels, quit | stars: Two", screen);
            Assert.Contains("win", screen);
            Assert.Equal(new[] { 2, 0 }, ES2.LoadList<Models.UnlockedLevel>("levels").Select(l => l.Star));
            Assert.True(LevelManager.Instance.Levels[1].Unlocked);
        }

        [Fact]
        public void LevelCompleteMenuButtons()
        {
            Level(1);
            // "right, down" completes level 1 in two moves; the next test shows that these two
            // moves earn three stars.
            Do("right", "down");
            Assert.StartsWith("level 2", Do("click next"));
            Do("down");
            Assert.StartsWith("level 1", Do("click previous"));
            Do("right", "down");
            Assert.StartsWith("level 1\n#######\n#M...c#", Do("click retry"));
            Do("right", "down");
            Assert.StartsWith("[Level select]", Do("click levels"));
            Do("click level 1", "right", "down");
            var screen = Do("click quit");
            Assert.StartsWith("level 1", screen);
            // After quit, level 1 is still shown but no bracketed panel is, not even the HUD.
            Assert.DoesNotContain("[", screen);
        }

        [Fact]
        public void GameOverMenuButtons()
        {
            Level(2);
            // Two swipes right put the main box on the spike in level 2, which opens the game over
            // menu.
            Do("right", "right");
            Assert.StartsWith("level 2\n#########\n#M..W..<#", Do("click retry"));
            Do("right", "right");
            Assert.StartsWith("[Level select]", Do("click levels"));
            Do("click level 2", "right", "right");
            var screen = Do("click previous");
            Assert.StartsWith("level 1", screen);
            Assert.DoesNotContain("[Level select]", screen);
        }

        [Fact]
        public void ProgressIsKeptAcrossRuns()
        {
            Level(1);
            Do("right", "down", "click next", "down");
            Boot();
            // Both levels were completed with three stars, and the level after them is unlocked;
            // the restart loads all of this from the save.
            Assert.Contains("LEVEL 1: thumb 1, 3 stars\n  LEVEL 2: thumb 2, 3 stars\n  LEVEL 3: thumb 3, 0 stars\n  LEVEL 4: locked", Do("click play"));
            // After the restart, the current level is the first level that has no stars yet.
            Assert.Equal(3, GameManager.Instance.CurrentLevel);
        }

        [Fact]
        public void AudioSwitchIsKeptAcrossRuns()
        {
            Level(1);
            Assert.Contains("sound off", Do("click audio"));
            Assert.DoesNotContain("sounds:", Do("right"));
            Boot();
            // The switch turned off before the restart still silences the slide in the new run.
            Assert.DoesNotContain("sounds:", Do("click play", "click level 1", "right"));
            Assert.Contains("sound on", Do("click audio"));
        }

        [Fact]
        public void EscapeOpensTheQuitDialog()
        {
            Boot();
            Assert.Contains("[Dialog] buttons: yes, no | ARE YOU SURE WANT TO QUIT ? (YES / NO)", Do("esc"));
            Assert.DoesNotContain("[Dialog]", Do("click no"));
            Assert.False(Application.quitRequested);
            // Choosing yes leaves nothing on screen but the line that says the game quits.
            Assert.Equal("the game quits\n", Do("esc", "click yes"));
        }

        [Fact]
        public void EffectsRemoveThemselvesAndWinPointsAlertUnderABox()
        {
            Level(3);
            Do("right", "right");
            HedgehogTeam.EasyTouch.EasyTouch.Drag(new Vector2(0, 0), new Vector2(100, 0));
            // Frames are stepped one at a time, up to 100 of them, until the boom effect appears,
            // so the effects can be checked while they still exist.
            for (int i = 0; i < 100 && All<BoomAnimation>().Length == 0; i++) Engine.Frame();
            Assert.Single(All<BoomAnimation>());
            Assert.Single(All<XBoxExplosion>());
            Engine.RunUntilStill();
            Assert.Empty(All<BoomAnimation>());
            Assert.Empty(All<XBoxExplosion>());

            var point = All<WinPoint>().Single();
            // The last trigger on the win point shows whether it is alerting: it is stopped at
            // first, and it alerts after the three swipes down.
            Assert.Equal("StopAlert", point.GetComponent<Animator>().Triggers.Last());
            Do("down", "down", "down");
            Assert.Equal("Alert", point.GetComponent<Animator>().Triggers.Last());
        }
    }
}
