/*
 * Checks BattleHUD on the battle UI: fighter names, health bars with a fading loss strip, floating
 * damage texts, the blood splatter camera, the shield condition icon, the red screen and the
 * vignette placement. Tests either land a hit through Duel or call the HUD setters directly, then
 * advance Engine time to see each fade finish. Every lookup goes through BattleScene.ui by path,
 * so each test reads the HUD of the scene its own Duel.Start built.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HudTests : EngineTest
    {
        /// <summary>
        /// Searched anew on every access, so it never holds a HUD from an earlier test.
        /// </summary>
        static BattleHUD Hud => BattleScene.ui.Find("HUD").GetComponent<BattleHUD>();
        static Transform Ui(string path) => BattleScene.ui.Find(path);

        /// <summary>
        /// Any p other than 1 is sent to P2's setter.
        /// </summary>
        static void SetHealth(int p, int health, int hitType, int damage)
        {
            if (p == 1) Hud.SetP1Health(health, hitType, damage);
            else Hud.SetP2Health(health, hitType, damage);
        }

        [Fact]
        public void AHitShowsOnTheHud()
        {
            Duel.Start(1, gm => gm.qfP2Stats.shield = 4);
            Assert.Equal(("One", "Two"), (Ui("HUD/P1Health/Name").GetComponent<TextMesh>().text, Ui("HUD/P2Health/Name").GetComponent<TextMesh>().text));
            // P1 started without a shield gets no icon, while P2's full shield of 4 shows the
            // first icon, "shieldHealth 0".
            Assert.Equal((null, "shieldHealth 0"), (Duel.Sprite(BattleScene.ui, "HUD/P1Health/ShieldHealth"), Duel.Sprite(BattleScene.ui, "HUD/P2Health/ShieldHealth")));

            Duel.p1.GetHit(1, 0, Duel.At(Duel.p1, "Torso"), 3, 8);
            // The expected share divides by 100, the starting health these fighters have.
            float left = Duel.p1.GetHealth() / 100f;
            Assert.Equal(left, Ui("HUD/P1Health/HealthBarParent/HealthBar").localScale.x, 3);
            Transform strip = Ui("HUD/P1Health/HealthBarParent/HealthDamage");
            // The strip sits at the bar's end, 2.16 units times the share left, e.g. 75 health
            // places it at 1.62 with width 0.25.
            Assert.Equal(2.16f * left, strip.localPosition.x, 3);
            Assert.Equal(1 - left, strip.localScale.x, 3);
            Transform text = Ui("HUD/P1DmgText");
            Assert.True(text.gameObject.activeSelf);
            // Only the end is checked because a critical puts "Critical!" and a newline before the
            // "-N".
            Assert.EndsWith("-" + Duel.p1.lastDmgTaken, text.GetComponent<TextMesh>().text);

            // After a second, the strip has faded to zero width and the text is hidden.
            Engine.RunFor(1f);
            Assert.Equal(0, strip.localScale.x);
            Assert.False(text.gameObject.activeSelf);
        }

        // The bar shows health / start; the strip sits at its end (2.16 x bar) as wide as the loss, and fades
        // at 3 - 2 x width per second; at death it covers all that was left, from 0.
        [Theory]
        [InlineData(75, 0.75f, 0.25f, 0.4f)]
        [InlineData(40, 0.4f, 0.6f, 0.55f)]
        [InlineData(0, 0f, 1f, 1f)]
        public void HealthBarsShowTheLossAsAFadingStrip(int health, float bar, float strip, float fade)
        {
            Duel.Start();
            // The damage passed is the loss from 100, with hit type 2, so no critical text is
            // involved.
            Hud.SetP2Health(health, 2, 100 - health);
            Transform hd = Ui("HUD/P2Health/HealthBarParent/HealthDamage");
            Assert.Equal(bar, Ui("HUD/P2Health/HealthBarParent/HealthBar").localScale.x, 3);
            Assert.Equal((2.16f * bar, strip), (hd.localPosition.x, hd.localScale.x));
            // The strip must still show 0.05 s before the row's fade time and be gone 0.05 s after
            // it, which pins the end of the fade to within 0.1 s.
            Engine.RunFor(fade - 0.05f);
            Assert.True(hd.localScale.x > 0.01f);
            Engine.RunFor(0.1f);
            Assert.Equal(0, hd.localScale.x);
        }

        // "-N" for a wound, "Critical!" for a critical, an empty text for none; at death "Critical" unless type 4.
        // Criticals and deaths splash blood over the screen when gore is on.
        [Theory]
        [InlineData(1, 1, 90, 1, "-10", false)]
        [InlineData(1, 2, 90, 2, "-10", false)]
        [InlineData(1, 1, 90, 3, "Critical!\n-10", true)]
        [InlineData(0, 2, 90, 3, "Critical!\n-10", false)]
        [InlineData(1, 2, 90, 0, "", false)]
        [InlineData(2, 2, 0, 4, "-10", true)]
        [InlineData(1, 1, 0, 5, "Critical\n-10", true)]
        public void DamageTextsFloatUpAndCriticalsSplashBlood(int gore, int p, int health, int hitType, string text, bool splash)
        {
            Duel.Start(gore);
            // Every row deals 10 damage, so each wound text reads "-10".
            SetHealth(p, health, hitType, 10);
            Transform t = Ui("HUD/P" + p + "DmgText");
            Assert.Equal(text, t.GetComponent<TextMesh>().text);
            // With gore off, the critical row still shows "Critical!" but the splatter camera
            // stays off.
            Assert.Equal(splash, Ui("BloodSplatterCam").gameObject.activeSelf);
            float y = t.position.y;
            // Three frames are enough to see the text rise.
            Engine.Frames(3);
            Assert.True(t.position.y > y);
            // After 1.1 s both the text and the splatter are gone.
            Engine.RunFor(1.1f);
            Assert.False(t.gameObject.activeSelf);
            Assert.False(Ui("BloodSplatterCam").gameObject.activeSelf);
        }

        // The icon shows the share of the shield's first health left: above 3/4, 1/2, 1/4, then none;
        // a fighter who started with no shield gets none.
        [Theory]
        [InlineData(1, 40, 40, "shieldHealth 0")]
        [InlineData(1, 40, 30, "shieldHealth 1")]
        [InlineData(2, 40, 20, "shieldHealth 2")]
        [InlineData(1, 40, 10, "shieldHealth 3")]
        [InlineData(2, 40, 0, null)]
        [InlineData(1, -1, -1, null)]
        [InlineData(2, 0, 0, null)]
        public void TheShieldIconShowsTheShieldsCondition(int p, int start, int now, string sprite)
        {
            Duel.Start();
            if (p == 1) Hud.SetP1StartHealth(100, 100, start);
            else Hud.SetP2StartHealth(100, 100, start);
            // The thresholds are strict: 30 of 40 is exactly 3/4 and so shows icon 1, not 0; 10 of
            // 40 is exactly 1/4 and shows icon 3.
            Hud.SetShieldHealth(p, now);
            Assert.Equal(sprite, Duel.Sprite(BattleScene.ui, "HUD/P" + p + "Health/ShieldHealth"));
        }

        [Fact]
        public void TheRedScreenRisesAndFadesAndTheVignettesSitAtTheScreenCorners()
        {
            Duel.Start();
            // Aspect 1920/1080 times 2.7 gives x = 4.8, so the health panels sit at ±4.6 and the
            // vignettes at ±4.85, 2.75 units up or down.
            float x = 1920f / 1080f * 2.7f;
            Assert.Equal((x - 0.2f, 0.2f - x), (Ui("HUD/P1Health").localPosition.x, Ui("HUD/P2Health").localPosition.x));
            Vector3[] corners = { new Vector3(-x - 0.05f, 2.75f), new Vector3(x + 0.05f, 2.75f), new Vector3(x + 0.05f, -2.75f), new Vector3(-x - 0.05f, -2.75f) };
            for (int i = 0; i < 4; i++) Assert.Equal(corners[i], Ui("Vignettes/Vignette" + i).localPosition);

            Hud.Vignette(true, 0, false, 0);
            SpriteRenderer red = Ui("RedScreen").GetComponent<SpriteRenderer>();
            // The red screen starts fully transparent, reaches 0.65 alpha after 0.2 s, then is
            // deactivated within the next 2.1 s.
            Assert.Equal(0, red.color.a);
            Engine.RunFor(0.2f);
            Assert.Equal(0.65f, red.color.a, 2);
            Assert.Equal(4f, Ui("Vignettes/Vignette0").localScale.x, 2);
            Engine.RunFor(2.1f);
            Assert.False(red.gameObject.activeSelf);
            Assert.Equal(2.5f, Ui("Vignettes/Vignette2").localScale.x, 3);
        }
    }
}
