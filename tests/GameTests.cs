/*
 * Drives the game's scripts through Scene and asserts on the outcome. Match builds and starts a
 * scene, hooks the rule's death and win events into the dead and won name lists, and shifts to
 * Matching. Play goes on through CountDown into Game with the player at rank 5. Each case then
 * shifts states, runs physics steps or drops holders, and checks the rivals, their AIs, the
 * current state and the two lists. xUnit makes a fresh GameTests object for each case, so both
 * lists start empty every time.
 */
using System.Collections.Generic;
using System.Linq;
using HyperCasual.UI;
using UnityEngine;
using Xunit;

// The states and singletons are static: no two cases may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private readonly List<string> dead = new List<string>();
    private readonly List<string> won = new List<string>();

    /// <summary>
    /// The start's scene, started and matched, with the rule's events recorded.
    /// </summary>
    private Scene Match(int rivals, int rank)
    {
        var scene = new Scene(rivals, rank);
        scene.Start();
        scene.Rule.OnDeadPlayer += holder => dead.Add(holder.PlayerName);
        scene.Rule.OnWonPlayer += holder => won.Add(holder.PlayerName);
        scene.StateManager.ShiftTo(StateManager.Matching);
        return scene;
    }

    private Scene Play(int rivals)
    {
        var scene = Match(rivals, 5);
        scene.StateManager.ShiftTo(StateManager.CountDown);
        scene.StateManager.ShiftTo(StateManager.Game);
        return scene;
    }

    private static AIInputWrapper.AiType[] AIs(Scene scene)
    {
        return scene.Rule.ActiveEnemies.Select(rival => rival.GetComponent<AIInputWrapper>().Type).ToArray();
    }

    [Fact]
    public void MatchingSpawnsInactiveRivalsFromThePrefab()
    {
        var scene = Match(3, 5);

        Assert.Equal(3, scene.Rule.ActiveEnemies.Count);
        foreach (var rival in scene.Rule.ActiveEnemies)
        {
            Assert.False(rival.gameObject.activeSelf);
            Assert.False(rival.GetComponent<Rigidbody>().useGravity);
            Assert.False(string.IsNullOrEmpty(rival.PlayerName));
            Assert.InRange(rival.Rank, 0, ScoreManager.requireExp.Length - 1);
            Assert.NotNull(rival.Skin);
            Assert.Same(scene.Rule.transform, rival.transform.parent);
        }

        Assert.All(AIs(scene), ai => Assert.Equal(AIInputWrapper.AiType.RandomWalk, ai));
        // A lone rival is expected to get AttackPlayer instead of RandomWalk. This second Match
        // builds a whole new scene.
        Assert.Equal(new[] { AIInputWrapper.AiType.AttackPlayer }, AIs(Match(1, 5)));
    }

    /// <summary>
    /// Player ranks of -100 and 100 must put all five rivals on 0 and 9, the first and last index
    /// of the ten-entry requireExp table.
    /// </summary>
    [Theory]
    [InlineData(-100, 0)]
    [InlineData(100, 9)]
    public void RivalRanksAreClampedToTheRankTable(int playerRank, int rivalRank)
    {
        var scene = Match(5, playerRank);

        Assert.All(scene.Rule.ActiveEnemies, rival => Assert.Equal(rivalRank, rival.Rank));
    }

    [Fact]
    public void CountDownPlacesRivalsAroundSpawnPoints()
    {
        var scene = Match(5, 5);
        // A non-zero velocity makes the reset to zero by CountDown visible.
        scene.Rule.ActiveEnemies.ForEach(rival => rival.GetComponent<Rigidbody>().velocity = new Vector3(1f, 1f, 1f));
        scene.StateManager.ShiftTo(StateManager.CountDown);

        foreach (var rival in scene.Rule.ActiveEnemies)
        {
            var position = rival.transform.position;
            Assert.Equal(0f, position.y);
            // Each rival must be within 4 units of some spawn point across the ground plane, with
            // y ignored. The extra 0.001 allows for float rounding.
            Assert.Contains(scene.SpawnPoints, point => new Vector3(point.position.x - position.x, 0f, point.position.z - position.z).magnitude <= 4.001f);
            // Only x and z are checked, so a rival may still face any way about the y axis.
            Assert.Equal(0f, rival.transform.rotation.x);
            Assert.Equal(0f, rival.transform.rotation.z);
            Assert.True(rival.gameObject.activeSelf);
            Assert.True(rival.GetComponent<Rigidbody>().useGravity);
            Assert.Equal(Vector3.zero, rival.GetComponent<Rigidbody>().velocity);
            Assert.Same(rival.transform, rival.SnowBall.parent);
        }
    }

    [Fact]
    public void RivalsMoveOnlyWhileTheMatchIsPlayed()
    {
        var scene = Match(2, 5);
        scene.StateManager.ShiftTo(StateManager.CountDown);
        var moving = new[] { StateManager.Game, StateManager.LosePlayer, StateManager.Result };
        // CountDown is shifted to a second time here. CountDown and Success are expected to leave
        // every rival where it was.
        foreach (var state in new[] { StateManager.CountDown, StateManager.Game, StateManager.LosePlayer, StateManager.Result, StateManager.Success })
        {
            scene.StateManager.ShiftTo(state);
            var before = scene.Rule.ActiveEnemies.Select(rival => rival.transform.position).ToArray();
            scene.FixedUpdate();
            var after = scene.Rule.ActiveEnemies.Select(rival => rival.transform.position).ToArray();

            // Passes when the state is one of the three moving states exactly when some rival's
            // position changed over the step.
            Assert.Equal(moving.Contains(state), !before.SequenceEqual(after));
        }
    }

    [Fact]
    public void RivalsDroppingOutWinTheMatchForThePlayer()
    {
        var scene = Play(3);
        var rivals = scene.Rule.ActiveEnemies.ToList();

        scene.Drop(rivals[0]);
        Assert.Equal(new[] { rivals[0].PlayerName }, dead);
        Assert.DoesNotContain(rivals[0], scene.Rule.ActiveEnemies);
        // After the first fall, the two rivals left are both expected to attack the player.
        Assert.Equal(new[] { AIInputWrapper.AiType.AttackPlayer, AIInputWrapper.AiType.AttackPlayer }, AIs(scene));

        scene.Drop(rivals[1]);
        scene.Drop(rivals[2]);
        Assert.Same(StateManager.Success, scene.StateManager.Current);
        Assert.Equal(new[] { "Player" }, won);

        // The player's death after the win changes nothing.
        scene.Drop(scene.Player);
        Assert.Same(StateManager.Success, scene.StateManager.Current);
        // The three deaths are the three rivals, so the player's fall after the win is not
        // recorded.
        Assert.Equal(3, dead.Count);
    }

    [Fact]
    public void PlayerDroppingOutLosesTheMatchToTheLastRival()
    {
        var scene = Play(3);
        var rivals = scene.Rule.ActiveEnemies.ToList();
        // Setting every AI to AttackPlayer first makes the switch to RandomWalk on the player's
        // fall visible.
        scene.Rule.ChangeAllEnemiesAI(AIInputWrapper.AiType.AttackPlayer);

        scene.Drop(scene.Player);
        Assert.Same(StateManager.LosePlayer, scene.StateManager.Current);
        Assert.Equal(new[] { "Player" }, dead);
        Assert.All(AIs(scene), ai => Assert.Equal(AIInputWrapper.AiType.RandomWalk, ai));

        scene.Drop(rivals[0]);
        Assert.Empty(won);
        scene.Drop(rivals[1]);
        Assert.Equal(new[] { AIInputWrapper.AiType.Stay }, AIs(scene));
        Assert.Equal(new[] { rivals[2].PlayerName }, won);

        // The last one standing dropping too changes nothing.
        scene.Drop(rivals[2]);
        // The three deaths are the player and the first two rivals. The last rival's fall is not
        // recorded, and it stays in ActiveEnemies.
        Assert.Equal(3, dead.Count);
        Assert.Single(won);
        Assert.Same(rivals[2], scene.Rule.ActiveEnemies.Single());
    }

    [Fact]
    public void TitleDestroysTheRivals()
    {
        var scene = Match(3, 5);
        var rivals = scene.Rule.ActiveEnemies.ToList();
        scene.Rule.ChangeAllEnemiesAI(AIInputWrapper.AiType.Stay);
        Assert.All(AIs(scene), ai => Assert.Equal(AIInputWrapper.AiType.Stay, ai));

        scene.StateManager.ShiftTo(StateManager.Title);

        Assert.Empty(scene.Rule.ActiveEnemies);
        // rival == null goes through the stub's Object operator, so a destroyed rival counts as
        // null.
        Assert.All(rivals, rival => Assert.True(rival == null));
    }

    [Fact]
    public void GaugeSizesItsBarToTheClampedRatio()
    {
        var scene = new Scene(1, 5);

        scene.Gauge.SetRatio(0.25f);
        Assert.Equal(0.25f, scene.Gauge.GetRatio());
        // A width of 400 times 0.25 gives 100, and the height keeps the frame's 40.
        Assert.Equal(new Vector2(100f, 40f), scene.Bar.sizeDelta);
        scene.Gauge.SetRatio(1.5f);
        // 1.5 is clamped to 1, so the bar spans the full 400.
        Assert.Equal(1f, scene.Gauge.GetRatio());
        Assert.Equal(400f, scene.Bar.sizeDelta.x);
        scene.Gauge.SetLabel("100%");
        Assert.Equal("100%", scene.Label.text);
    }

    /// <summary>
    /// Traced on the 400 by 40 bar at ratio 0.25: pivot x 1 shrinks the width to 100, pivot x 0.5
    /// with pivot y 0 or 1 shrinks the height to 10, and a centred pivot leaves both sizes as they
    /// were.
    /// </summary>
    [Theory]
    [InlineData(1f, 0.5f, 100f, 40f)]
    [InlineData(0.5f, 0f, 400f, 10f)]
    [InlineData(0.5f, 1f, 400f, 10f)]
    [InlineData(0.5f, 0.5f, 400f, 40f)]
    public void GaugeBarGrowsAlongItsPivotEdge(float pivotX, float pivotY, float width, float height)
    {
        var scene = new Scene(1, 5);
        scene.Bar.pivot = new Vector2(pivotX, pivotY);

        scene.Gauge.SetRatio(0.25f);

        Assert.Equal(new Vector2(width, height), scene.Bar.sizeDelta);
    }

    [Fact]
    public void GaugeWithoutBarOrLabelKeepsOnlyTheRatio()
    {
        // A gauge on its own object has no bar or label set. SetRatio must still clamp -1 to 0,
        // and SetLabel must not throw.
        var gauge = new GameObject("Gauge", typeof(Gauge)).GetComponent<Gauge>();

        gauge.SetRatio(-1f);
        gauge.SetLabel("ignored");

        Assert.Equal(0f, gauge.GetRatio());
    }
}
