/*
 * For each of modes 0 to 3, checks that entering loads the scene named in BattleScene.scenes. It
 * also checks that the mode's shown object, the P1 health HUD or the tutorial chat box, is absent
 * one frame in and present after nine seconds, with P1 standing to the right of P2.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleSceneTests : EngineTest
    {
        [Theory]
        [InlineData(0, "P1Health")]
        [InlineData(1, "P1Health")]
        [InlineData(2, "P1Health")]
        [InlineData(3, "ChatBox")]
        public void EachBattleSceneStartsItsBattleAfterTheIntro(int mode, string shown)
        {
            Battle.Enter(mode);
            Assert.Equal(BattleScene.scenes[mode], Engine.sceneName);
            Engine.Frame();
            Assert.Null(GameObject.Find(shown));

            Engine.RunFor(9f);
            Assert.NotNull(GameObject.Find(shown));
            Assert.True(BattleScene.p1.transform.position.x > BattleScene.p2.transform.position.x);
        }
    }
}
