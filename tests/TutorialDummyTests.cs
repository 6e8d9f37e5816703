/*
 * Enters tutorial mode 3, rests a javelin beside the dummy and collides it twice. The checks show
 * the javelin sticks only once: it is parented to the dummy as player 2's torso, its Stuck child
 * is shown, and exactly one hitBody 4 sound plays.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialDummyTests : EngineTest
    {
        [Fact]
        public void JavelinHittingTheDummySticksInItsTorsoOnceWithTheStrawSound()
        {
            Battle.Enter(3);
            Engine.RunFor(1f);
            GameObject dummy = GameObject.Find("Dummy");
            Throwable jav = JavelinTests.Javelins()[0];
            JavelinTests.Rest(jav, dummy.transform.position + new Vector3(1, 0, 0));

            Engine.Collide(dummy, new Collision2D(jav.tr));
            // The repeated collision must not register a second hit; the single sound asserted
            // below proves it.
            Engine.Collide(dummy, new Collision2D(jav.tr));
            Assert.Equal(dummy.transform, jav.tr.parent);
            Assert.Equal(new[] { 2, (int)BP.Torso }, new[] { jav.stuckInPlayer, jav.stuckInBodyPart });
            Assert.True(jav.transform.Find("Stuck").gameObject.activeSelf);
            Assert.Single(Sounds(), "hitBody 4");
        }
    }
}
