using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The game keeps static state, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene and drives it as a player would.</summary>
public class Play
{
    public readonly GameControl game;
    public readonly Menu menu;

    /// <param name="saved">sets up the saves before the start</param>
    /// <param name="fresh">false keeps the saves of the last start, as a restart does</param>
    public Play(Action saved = null, bool fresh = true)
    {
        Host.Clear();
        if (fresh) PlayerPrefs.DeleteAll();
        saved?.Invoke();
        game = DotsScene.Build();
        Host.Frame(1f / 60);
        menu = UnityEngine.Object.FindObjectOfType<Menu>();
    }

    public string OpenMenu
    {
        get { return (string)typeof(Menu).GetField("currentMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu); }
    }

    public void Do(string action)
    {
        menu.DoAction(action);
        Host.Frame(1f / 60);
    }

    public void Wait(float seconds) { Host.Wait(seconds); }

    public T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    public string Label(string name) { return GameObject.Find(name).GetComponentInChildren<Text>().text; }

    /// <summary>A finger on the dot for one frame.</summary>
    public void Touch(Dot dot)
    {
        Host.SetTouch(Camera.main.WorldToScreenPoint(dot.transform.position));
        Host.Frame(1f / 60);
        Host.SetTouch(null);
        Host.Frame(1f / 60);
    }

    /// <summary>Columns add no more dots, so that a test places its own.</summary>
    public void StopColumns()
    {
        foreach (Column column in game.GetComponentsInChildren<Column>()) column.timeToAdd = float.MaxValue;
    }

    /// <summary>A dot from the pool, moved to (x, y); typeValue as a column would draw it.</summary>
    public Dot Spawn(float x, float y, float typeValue)
    {
        var before = game.GetComponentsInChildren<Dot>();
        game.AddDot(x, typeValue);
        Dot dot = game.GetComponentsInChildren<Dot>().Except(before).Single();
        dot.transform.position = new Vector3(x, y, 0);
        return dot;
    }

    /// <summary>Waits for a good dot on screen whose line from the last joined dot passes no bad dot, and joins it.</summary>
    public void JoinGoodDot()
    {
        for (int frame = 0; frame < 600; frame++)
        {
            Dot[] dots = game.GetComponentsInChildren<Dot>().Where(d => d.state != "offscreen").ToArray();
            var line = (List<Dot>)typeof(GameControl).GetField("lineDots", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
            Vector3 from = line.Count > 0 ? line.Last().transform.position : new Vector3(0, 100, 0);
            Dot next = dots.Where(d => d.type != "bad" && !line.Contains(d) && Mathf.Abs(d.transform.position.y) < 4)
                .Where(d => dots.Where(b => b.type == "bad").All(b => Clearance(b.transform.position, from, d.transform.position) > 0.75f))
                .OrderByDescending(d => d.transform.position.y).FirstOrDefault();
            if (next != null)
            {
                Touch(next);
                return;
            }
            Host.Frame(1f / 60);
        }
        throw new TimeoutException("no good dot came");
    }

    /// <summary>Waits for a bad dot on screen.</summary>
    public Dot BadDot()
    {
        for (int frame = 0; frame < 600; frame++, Host.Frame(1f / 60))
            foreach (Dot d in game.GetComponentsInChildren<Dot>())
                if (d.type == "bad" && Mathf.Abs(d.transform.position.y) < 4) return d;
        throw new TimeoutException("no bad dot came");
    }

    // How far the point lies from the segment a-b (only from a when a is far off the screen).
    static float Clearance(Vector3 point, Vector3 a, Vector3 b)
    {
        if (a.y > 50) return Vector3.Distance(point, b);
        Vector3 ab = b - a;
        float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Vector3.Dot(ab, ab));
        return Vector3.Distance(point, a + ab * t);
    }
}
