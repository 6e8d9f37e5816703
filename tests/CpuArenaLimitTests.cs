using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A CPU fighter on P1's side past an arena limit turns back in.</summary>
    public class CpuArenaLimitTests : EngineTest
    {
        [Theory]
        [InlineData(11f, -1)] // past the +x limit (9.5 in arena 0)
        [InlineData(-11f, 1)] // past the -x limit
        public void CpuFighterOnP1SideTurnsBackIntoTheArena(float x, int way)
        {
            Battle.Enter(2, gm => { gm.qfP1Controller = 0; gm.qfP1Stats.name = gm.qfP2Stats.name = "X"; });
            Engine.Frame();
            BattleScene.p1.tr.position = new Vector3(x, 0, 0);
            Engine.RunFor(2.5f);
            Assert.Equal(way, System.Math.Sign(BattleScene.p1.cMotor.rb.velocity.x));
        }
    }
}
