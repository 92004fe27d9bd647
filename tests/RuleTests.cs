/*
 * Tests three game rules at their edges, each starting from the fresh engine and save folder that
 * Play gives it: star counts against a map's step thresholds, box destruction by hit priority, and
 * which levels unlocking writes to the save.
 */
using System.Linq;
using Ice.Box;
using Ice.Models;
using Ice.UI;
using Xunit;

namespace Ice.Tests
{
    // The rules that the jobs rest on, at their edges.
    public class RuleTests : Play
    {
        [Fact]
        public void StarsFollowTheMapsStepThresholds()
        {
            Level(1);
            var map = MapController.Instance;
            map.ThreeStars = 2;
            map.TwoStars = 3;
            map.OneStars = 5;
            map.ZeroStarStep = 7;
            // Each pair is steps and expected stars: 2 gives 3 stars, 3 and 4 give 2, 5 and 6 give
            // 1, and 7, the ZeroStarStep, gives 0.
            foreach (var (steps, stars) in new[] { (2, 3), (3, 2), (4, 2), (5, 1), (6, 1), (7, 0) })
            {
                GameManager.Instance.LevelComplete(steps);
                Assert.Equal(stars, LevelManager.Instance.Levels[0].Star);
            }
        }

        [Fact]
        public void HitsDestroyOnlyBoxesOfNoHigherPriority()
        {
            Level(2);
            var wood = All<WoodBox>().Single();
            var spike = All<WallBox>().First();
            var child = BoxManager.Instance.MainBox;
            wood.DestroyerPriority = child.DestroyerPriority = 3;
            spike.DestroyerPriority = 2;
            wood.GetHit(spike);
            child.GetHit(spike);
            // A destroyed Unity object compares equal to null, so here both boxes must have
            // survived a lower-priority hit.
            Assert.True(wood != null && child != null);

            spike.DestroyerPriority = 3;
            wood.GetHit(spike);
            child.GetHit(spike);
            Assert.True(wood == null && child == null);
        }

        [Fact]
        public void UnlockingAddsEachLevelOnceAndNoneBeyondTheLast()
        {
            Boot();
            var levels = LevelManager.Instance;
            levels.UnlockLevel(1);
            levels.UnlockLevel(1);
            levels.UnlockLevel(levels.Levels.Length);
            // The saved list holds only levels 1 and 2, each once, despite the repeated call and
            // the call at the last level.
            Assert.Equal(new[] { 1, 2 }, ES2.LoadList<UnlockedLevel>("levels").Select(l => l.LevelNumber));

            // Booting again reloads that save, so index 1, level 2, reads unlocked and index 2
            // stays locked.
            Boot();
            Assert.True(LevelManager.Instance.Levels[1].Unlocked);
            Assert.False(LevelManager.Instance.Levels[2].Unlocked);
        }
    }
}
