using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scenes as the host program builds them and plays them with its typed commands.</summary>
static class Play
{
    public static void Scene(int index)
    {
        Scenes.Register();
        Engine.Load(index);
        Engine.Step();
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    public static T Get<T>(string path) => Program.Find(path).GetComponent<T>();
    public static GameObject Obj(string path) => Program.Find(path);
    public static string Text(string path) => Get<TMPro.TextMeshProUGUI>(path).text;

    /// <summary>The first level past its draft screen.</summary>
    public static player Level()
    {
        Scene(4);
        Do("click Canvas/Draft/Start");
        return player.thePlayer;
    }

    /// <summary>Replaces the level's tiles with rows drawn from y = 10 up ('#' wall, '=' semisolid); P is the player.</summary>
    public static player Map(params string[] rows)
    {
        var p = Level();
        var w = world.theWorld;
        var b = w.myWorld.cellBounds;
        foreach (var layer in new[] { w.myWorld, w.semisolid, w.invis, w.foesonly })
            for (int x = b.xMin; x < b.xMax; x++)
                for (int y = b.yMin; y < b.yMax; y++) layer.SetTile(new Vector3Int(x, y, 0), null);
        var tile = new UnityEngine.Tilemaps.TileBase();
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
            {
                var cell = new Vector3Int(x, 10 + rows.Length - 1 - r, 0);
                if (rows[r][x] == '#') w.myWorld.SetTile(cell, tile);
                if (rows[r][x] == '=') w.semisolid.SetTile(cell, tile);
                if (rows[r][x] == 'P') At(cell);
            }
        return p;
    }

    public static void At(Vector3Int cell)
    {
        var p = player.thePlayer;
        p.cellPosition = cell;
        p.transform.position = p.playerdestination = p.oldpos = world.theWorld.myWorld.GetCellCenterWorld(cell);
    }

    public static Vector3Int Cell(int x, int y) => new Vector3Int(x, y, 0);

    /// <summary>Hands the cards to the player and runs the frames until the turn is over.</summary>
    public static void Turn(string cards)
    {
        player.thePlayer.Execute(cards);
        Engine.Step();
        for (int i = 0; i < 2000 && !player.thePlayer.DoneWithTurn(); i++) Engine.Step();
        Engine.Step();
    }

    /// <summary>Runs the frames of one card.</summary>
    public static void Move() => Program.Run(player.ANIM_TIME + 0.04f);

    public static string Timeline() => string.Join(" ", Enumerable.Range(0, 8).Select(i => Obj("Canvas/Ingame/Timeline/" + i).name));
}
