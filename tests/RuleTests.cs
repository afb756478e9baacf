/*
 * Checks rules that a played round would not show: that rectangles must overlap rather than touch,
 * that the spawner's point order follows level progress, that HSB hue wraps and blends across
 * zero, and that a score message with one changed bit fails to decrypt. Only the spawn test starts
 * a fresh game through Player, so spawner state begins from zero.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Android;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules the game rests on, where a fault would not show in a round.</summary>
    public class RuleTests
    {
        [Fact]
        public void RectsThatOnlyTouchDoNotIntersect()
        {
            Assert.False(new Rect(0, 0, 1, 1).Intersects(new Rect(1, 0, 1, 1), out _));
            // The x ranges [-0.2, 0.8] and [-0.5, 0.5] share [-0.2, 0.5], giving width 0.7, and
            // the y ranges match exactly, giving height 1.
            Assert.True(new Rect(-0.2f, -0.5f, 1, 1).Intersects(new Rect(-0.5f, -0.5f, 1, 1), out var area));
            Assert.Equal(-0.2f, area.x, 4);
            Assert.Equal(0.7f, area.width, 4);
            Assert.Equal(1f, area.height, 4);
        }

        [Fact]
        public void SpawnPointsFollowTheLevel()
        {
            using var player = new Player();
            var spawner = player.Scene.Player.CubeSpawner;
            var points = spawner.transform.Cast<Transform>().ToList();
            int Spawn()
            {
                var cube = spawner.SpawnCube(new Vector3(1, 0.2f, 1)).transform;
                return points.FindIndex(p => Vector3.Distance(p.position, cube.position) < 0.001f);
            }

            // Indexes come from matching each cube's position to a child of the spawner, so a miss
            // would show as -1.
            Assert.Equal(new[] { 0, 1, 0, 1 }, Enumerable.Range(0, 4).Select(_ => Spawn()));
            // Each 20 points of progress widens the cycle, from two points to three and then to
            // four.
            player.Scene.LevelDifficultyManager.AddLevelProgress(20);
            Assert.Equal(new[] { 1, 2, 0 }, Enumerable.Range(0, 3).Select(_ => Spawn()));
            player.Scene.LevelDifficultyManager.AddLevelProgress(20);
            Assert.Equal(new[] { 3, 0, 1, 2 }, Enumerable.Range(0, 4).Select(_ => Spawn()));
        }

        [Fact]
        public void HsbHueWrapsAndFadesTheShortWayRound()
        {
            Assert.Equal(0.25f, new HSBColor(1.25f, 1, 1, 1).h, 4);
            Assert.Equal(0.75f, new HSBColor(-0.25f, 1, 1, 1).h, 4);
            // Hues 0.9 and 0.1 lie 0.2 apart across zero, so halfway is hue 0 (red) rather than
            // 0.5 the long way round.
            var red = HSBColor.Lerp(new HSBColor(0.9f, 1, 1, 1), new HSBColor(0.1f, 1, 1, 1), 0.5f).ToColor();
            Assert.Equal((1f, 0f, 0f), (red.r, (float)System.Math.Round(red.g, 3), (float)System.Math.Round(red.b, 3)));
            var azure = new HSBColor(new Color(0, 0.5f, 1)).ToColor();
            Assert.Equal((0f, 0.5f, 1f), (azure.r, azure.g, azure.b));
        }

        [Fact]
        public void TamperedScoreMessagesDoNotDecrypt()
        {
            var provider = new AndroidCryptoProvider();
            var key = new byte[32];
            var data = provider.Encrypt(Encoding.UTF8.GetBytes("<UHR MsgID=\"1\" />"), key, new byte[16]);
            Assert.Equal("<UHR MsgID=\"1\" />", Encoding.UTF8.GetString(provider.Decrypt(data, key)));
            // Flipping one bit in the last byte must make decryption throw instead of returning
            // altered text.
            data[data.Length - 1] ^= 1;
            Assert.ThrowsAny<CryptographicException>(() => provider.Decrypt(data, key));
        }
    }
}
