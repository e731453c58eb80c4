// Plays one match through the game's own classes: dotnet run --project example -- RIVALS RANK win|lose RATIO
using System;
using System.Globalization;
using System.Linq;
using UniRx;

// Exits with code 2 before any scene is built if there are not exactly four arguments or the third
// is neither win nor lose. A non-integer RIVALS or RANK still throws in int.Parse below.
if (args.Length != 4 || (args[2] != "win" && args[2] != "lose"))
{
    Console.Error.WriteLine("usage: RIVALS RANK win|lose RATIO, e.g. 3 5 win 0.25");
    return 2;
}

var scene = new Scene(int.Parse(args[0]), int.Parse(args[1]));
var rule = scene.Rule;
var states = new[]
{
    StateManager.Title, StateManager.Matching, StateManager.CountDown, StateManager.Game,
    StateManager.LosePlayer, StateManager.Result, StateManager.Success
};
foreach (var state in states)
{
    // Each pass of foreach gets its own state variable, so every handler prints the name of the
    // state it was subscribed to.
    state.OnStart.Subscribe(_ => Console.WriteLine($"state: {state.Name}"));
}

rule.OnDeadPlayer += holder => Console.WriteLine($"OnDeadPlayer: {holder.PlayerName}");
rule.OnWonPlayer += holder => Console.WriteLine($"OnWonPlayer: {holder.PlayerName}");
scene.Start();

void PrintRivals(string when)
{
    Console.WriteLine($"rivals {when} (state {scene.StateManager.Current.Name}):");
    foreach (var rival in rule.ActiveEnemies)
    {
        Console.WriteLine($"  {rival.PlayerName}: rank {rival.Rank}, skin {rival.Skin.name}, AI {rival.GetComponent<AIInputWrapper>().Type}, "
            + $"active {rival.gameObject.activeSelf}, at {rival.transform.position}");
    }
}

void Drop(BallHolderController holder)
{
    Console.WriteLine($"{holder.PlayerName} falls off the field");
    scene.Drop(holder);
    PrintRivals("left");
}

scene.StateManager.ShiftTo(StateManager.Title);
scene.StateManager.ShiftTo(StateManager.Matching);
PrintRivals("after Matching");
scene.StateManager.ShiftTo(StateManager.CountDown);
PrintRivals("after CountDown");
scene.StateManager.ShiftTo(StateManager.Game);
// At the stub's fixedDeltaTime of 0.02, these 50 steps stand for one second of play.
for (var i = 0; i < 50; i++)
{
    scene.FixedUpdate();
}

PrintRivals("after 50 frames");
if (args[2] == "lose")
{
    Drop(scene.Player);
}

// Dropping a rival takes it out of ActiveEnemies, so the loop walks over a copy made by ToList.
foreach (var rival in rule.ActiveEnemies.ToList())
{
    Drop(rival);
}

scene.StateManager.ShiftTo(StateManager.Title);
Console.WriteLine($"rivals left after Title: {rule.ActiveEnemies.Count}");

// InvariantCulture reads a point as the decimal mark, whatever the machine's locale.
scene.Gauge.SetRatio(float.Parse(args[3], CultureInfo.InvariantCulture));
// The 0% format multiplies by 100 and rounds, so a ratio of 0.25 gives the label 25%.
scene.Gauge.SetLabel(scene.Gauge.GetRatio().ToString("0%", CultureInfo.InvariantCulture));
Console.WriteLine($"gauge: bar size {scene.Bar.sizeDelta}, label \"{scene.Label.text}\"");
return 0;
