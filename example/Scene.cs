using System.Collections.Generic;
using System.Reflection;
using HyperCasual.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: builds the scene, sets the serialized fields as
/// the editor would, sends the engine's messages, and drops holders off the field as physics would.
/// </summary>
public class Scene
{
    public readonly StateManager StateManager;
    public readonly GameRuleController Rule;
    public readonly BallHolderController Player;
    public readonly Transform[] SpawnPoints;
    public readonly Gauge Gauge;
    public readonly RectTransform Bar;
    public readonly Text Label;
    private readonly List<GameObject> objects = new List<GameObject>();

    /// <summary>
    /// Every component wakes as it is added; Start is left to <see cref="Start"/>.
    /// </summary>
    public Scene(int rivals, int rank)
    {
        StateManager = Add<StateManager>("StateManager");
        Add<ScoreManager>("ScoreManager").Rank = rank;
        Set(Add<SkinManager>("SkinManager"), "skins", new[] { Add<Skin>("Red"), Add<Skin>("Blue"), Add<Skin>("Green") });

        SpawnPoints = new Transform[4];
        for (var i = 0; i < SpawnPoints.Length; i++)
        {
            SpawnPoints[i] = Add<Transform>("SpawnPoint" + i);
            SpawnPoints[i].position = new Vector3(i % 2 == 0 ? 10f : -10f, 1f, i < 2 ? 10f : -10f);
        }

        var field = Add<Field>("Field");
        field.SpawnPoints = SpawnPoints;
        Add<FieldManager>("FieldManager").currentField = field;

        Player = Add<BallHolderController>("Player", typeof(Rigidbody));
        Player.PlayerName = "Player";
        // The prefab is an asset, not a scene object: it gets no messages.
        var enemyPrefab = new GameObject("Enemy", typeof(Rigidbody), typeof(AIInputWrapper), typeof(BallHolderController))
            .GetComponent<BallHolderController>();
        Set(enemyPrefab, "snowBallPrefab", new GameObject("SnowBall").transform);
        Rule = Add<GameRuleController>("GameRuleController");
        Set(Rule, "player", Player);
        Set(Rule, "EnemyPrefab", enemyPrefab);
        Set(Rule, "enemyNum", rivals);

        var frame = Add<RectTransform>("GaugeFrame");
        frame.sizeDelta = new Vector2(400f, 40f);
        Bar = Add<RectTransform>("GaugeBar");
        Bar.SetParent(frame);
        Bar.pivot = new Vector2(0f, 0.5f);
        Bar.sizeDelta = frame.sizeDelta;
        Label = Add<Text>("GaugeLabel");
        Gauge = Add<Gauge>("Gauge");
        Set(Gauge, "bar", Bar);
        Set(Gauge, "label", Label);
    }

    public void Start()
    {
        objects.ForEach(gameObject => gameObject.SendMessage("Start"));
    }

    public void FixedUpdate()
    {
        objects.ForEach(gameObject => gameObject.SendMessage("FixedUpdate"));
    }

    /// <summary>
    /// Moves the holder below the field, as gravity would once it is pushed off, and sends its Update.
    /// </summary>
    public void Drop(BallHolderController holder)
    {
        holder.transform.position = new Vector3(holder.transform.position.x, -10f, holder.transform.position.z);
        holder.gameObject.SendMessage("Update");
    }

    private T Add<T>(string name, params System.Type[] others) where T : Component
    {
        var types = new List<System.Type>(others) { typeof(T) };
        var gameObject = new GameObject(name, types.ToArray());
        objects.Add(gameObject);
        return gameObject.GetComponent<T>();
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
