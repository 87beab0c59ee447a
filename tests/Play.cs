using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene through example/, played by the player's commands, with its own save folder. A
/// test fails too when the game's code threw.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string Data = Directory.CreateTempSubdirectory("game").FullName;
    protected Game Game;

    protected Scene Scene { get { return Game.Scene; } }

    protected Play()
    {
        UnityEngine.Debug.echo = false;
    }

    protected Game Start(int seed = 1, bool touch = false)
    {
        Game = new Game(Data, seed, touch);
        return Game;
    }

    /// <summary>
    /// Runs the commands and returns the last one's answer.
    /// </summary>
    protected string Do(params string[] commands)
    {
        string answer = null;
        foreach (string command in commands)
        {
            answer = Game.Run(command);
        }

        return answer;
    }

    protected E_UIType Screen { get { return Scene.UIControl.NowUIType; } }

    protected float HeadAngle { get { return Scene.AngleOf(-Scene.HeadBody.transform.forward); } }

    /// <summary>
    /// The head's turn since the given angle, -180 to 180, to the left positive.
    /// </summary>
    protected float TurnSince(float angle)
    {
        return ((HeadAngle - angle) % 360f + 540f) % 360f - 180f;
    }

    protected bool Logged(string text)
    {
        return UnityEngine.Debug.history.Any(line => line.Contains(text));
    }

    /// <summary>
    /// Waits in frames until the condition holds, at most the given seconds.
    /// </summary>
    protected bool WaitFor(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Engine.Frame();
        }

        return condition();
    }

    /// <summary>
    /// Spends the balls one by one, as hits do.
    /// </summary>
    protected void SpendAllBalls()
    {
        while (Scene.SnakeNodes.NodeCount > 0)
        {
            Scene.SnakeNodes.RemoveNode();
        }
    }

    /// <summary>
    /// Turns the head to the angle by one touch drag (touch scenes only).
    /// </summary>
    protected void SteerTo(float angle)
    {
        float turn = TurnSince(angle);
        Do("press", "drag " + (turn * 10f / (30f * 0.02f)).ToString(System.Globalization.CultureInfo.InvariantCulture), "release");
    }

    /// <summary>
    /// The blocks of a ring with the angle each starts at and its width; a block ends at its own angle.
    /// </summary>
    protected (Obstacle block, float angle, float width)[] BlocksOf(ObstacleWave_2 ring)
    {
        return Scene.Blocks.Where(b => b.gameObject.activeSelf && b.transform.parent == ring.transform)
            .Select(b => (b, Scene.Span(b).start, Scene.Span(b).width)).ToArray();
    }

    /// <summary>
    /// Steers into the widest opening of the next ring above the head, or under its weakest block
    /// when it has none.
    /// </summary>
    protected void Dodge()
    {
        ObstacleWave_2 next = Scene.Rings.Where(r => r.IsActive && r.transform.position.y > -1.5f).OrderBy(r => r.transform.position.y).FirstOrDefault();
        if (next == null || next.transform.position.y < 1.5f)
        {
            return;
        }

        var blocks = BlocksOf(next);
        float best = HeadAngle;
        float clearance = -1;
        for (float angle = 0; angle < 360; angle += 3)
        {
            float nearest = 180;
            foreach (var b in blocks)
            {
                float into = ((angle - b.angle) % 360f + 360f) % 360f;
                nearest = Math.Min(nearest, into <= b.width ? 0 : Math.Min(into - b.width, 360 - into));
            }

            if (nearest > clearance)
            {
                clearance = nearest;
                best = angle;
            }
        }

        if (clearance < 22 && blocks.Length > 0)
        {
            var weakest = blocks.OrderBy(b => b.block.ObstacleCount).First();
            best = weakest.angle + weakest.width / 2;
        }

        if (Math.Abs(((best - HeadAngle) % 360f + 540f) % 360f - 180f) > 2)
        {
            SteerTo(best);
        }
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Directory.Delete(Data, true);
    }
}
