/*
 * These tests cover the menu, story, skip keys, credits timing, sound that persists across scenes,
 * the two tutorials, the high score exchange with a local ScoreServer, and two tool scripts.
 * Scenes are loaded by build index, and the index of the active scene is what most navigation
 * asserts check. Score tests capture standard output so that request and error messages can be
 * looked for, and they restore it in Dispose.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class SceneTests
{
    /// <summary>
    /// Reads the active scene's build index, so every navigation check compares indices.
    /// </summary>
    static int Index => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void The_menu_panels_lead_to_a_level_the_tutorial_and_the_credits()
    {
        Scene(0);
        Do("click Canvas/Menu/Main/Play");
        Assert.False(Obj("Canvas/Menu/Main").activeSelf);
        // Going Back and then Play again checks that the select panel can be reopened before
        // Level3 loads scene 8.
        Do("click Canvas/Menu/Select/Back", "click Canvas/Menu/Main/Play", "click Canvas/Menu/Select/Level3");
        Assert.Equal(8, Index);
        Scene(0);
        Do("click Canvas/Menu/Main/Play", "click Canvas/Menu/Select/Tutorial");
        Assert.Equal(1, Index);
        Scene(0);
        Do("click Canvas/Menu/Main/Credits");
        Assert.Equal(15, Index);
        Scene(0);
        Do("click Canvas/Menu/Main/Quit");
        // Quit only sets Engine.quit, which the test reads in place of a closed application.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Hovering_a_level_button_names_the_level_and_leaving_clears_it()
    {
        Scene(0);
        Do("click Canvas/Menu/Main/Play", "hover Canvas/Menu/Select/Level2");
        Assert.Equal("Ridge", Text("Canvas/Menu/Select/levelname"));
        // Hovering a button that is not a level sets the name label to an empty string.
        Do("hover Canvas/Menu/Select/Back");
        Assert.Equal("", Text("Canvas/Menu/Select/levelname"));
    }

    [Fact]
    public void A_story_types_its_lines_and_continue_opens_the_next_level()
    {
        Scene(5);
        // Continue stays hidden while the lines are typed, and eight seconds is enough for both
        // sentences to finish.
        Assert.False(Obj("Canvas/Story/Continue").activeSelf);
        Do("wait 8");
        Assert.Equal("The ridge is steep.", Text("Canvas/Story/speaker1/sentence"));
        Assert.Equal("A double jump will do.", Text("Canvas/Story/speaker2/sentence"));
        Do("click Canvas/Story/Continue");
        Assert.Equal(6, Index);
    }

    [Fact]
    public void Escape_or_s_skips_on()
    {
        // Escape in scene 3 and s in scene 1 both skip to scene 4.
        Scene(3);
        Do("key escape");
        Assert.Equal(4, Index);
        Scene(1);
        Do("key s");
        Assert.Equal(4, Index);
    }

    [Fact]
    public void The_credits_return_to_the_menu_after_their_duration()
    {
        Scene(15);
        // After five seconds the credits are still showing, and after 6.5 seconds in total the
        // menu at index 0 is loaded.
        Do("wait 5");
        Assert.Equal(15, Index);
        Do("wait 1.5");
        Assert.Equal(0, Index);
    }

    [Fact]
    public void Sound_muted_in_one_level_stays_muted_in_the_next()
    {
        Scene(4);
        Do("click Canvas/HUD/options/sound");
        // AudioListener.volume is static, so the muted state carries over when scene 6 loads, and
        // the X marker there shows it.
        Assert.Equal(0, AudioListener.volume);
        Scene(6);
        Assert.True(Obj("Canvas/HUD/options/sound/X").activeSelf);
        Do("click Canvas/HUD/options/sound");
        Assert.Equal(1, AudioListener.volume);
    }
}

public class TutorialTests
{
    const string Inv = "Canvas/Ingame/Inventory/";

    static void Continue(int lines)
    {
        // Each dialog line gets two seconds to type before space advances it, so lines is the
        // number of lines skipped.
        for (int i = 0; i < lines; i++) Do("wait 2", "key space");
    }

    [Fact]
    public void The_first_tutorial_shows_the_move_card_runs_only_eight_moves_and_helps_after_a_hit()
    {
        Scene(1);
        // Inventory children are looked up by index 0 to 9, and only the active one, named move,
        // must remain.
        Assert.Equal(new[] { "move" }, Enumerable.Range(0, 10).Select(i => Obj(Inv + i)).Where(g => g.activeSelf).Select(g => g.name));
        Assert.True(Obj("Canvas/Dialog").activeSelf);
        Continue(2);
        Assert.False(Obj("Canvas/Dialog").activeSelf);
        for (int i = 0; i < 7; i++) Do("click " + Inv + "move");
        // Seven move cards leave Run disabled. The eighth card is placed, then space starts the
        // run.
        Assert.False(Get<UnityEngine.UI.Button>("Canvas/Ingame/Run").enabled);
        Do("click " + Inv + "move", "key space", "wait 5");
        Assert.Equal(Cell(9, 2), player.thePlayer.cellPosition);
        Assert.Equal(4, player.thePlayer.hp);
        Assert.Equal("Ouch! You lost a heart.", Text("Canvas/Dialog/sentence"));
        // The jump card stays hidden until the help line after the hit is continued.
        Assert.False(Obj("Canvas/Ingame/Inventory/jump").activeSelf);
        Continue(1);
        Assert.True(Obj("Canvas/Ingame/Inventory/jump").activeSelf);
    }

    [Fact]
    public void The_first_tutorial_helps_after_thirty_idle_seconds()
    {
        Scene(1);
        Continue(2);
        // After 29 idle seconds no help is shown, and after 31 it is, so the threshold lies
        // between them.
        Do("wait 29");
        Assert.False(Obj("Canvas/Dialog").activeSelf);
        Do("wait 2");
        Assert.Equal("Click the move card to push it onto the timeline.", Text("Canvas/Dialog/sentence"));
    }

    [Fact]
    public void The_first_tutorial_moves_on_at_each_checkpoint_and_returns_to_the_safe_spot_after_a_fall()
    {
        Scene(1);
        var t = Get<Tutorial1>("Tutorial");
        // step is private, so it is read and set through reflection. Setting it to 7 skips to the
        // checkpoint stage.
        var step = typeof(Tutorial1).GetField("step", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        step.SetValue(t, 7);
        for (int i = 0; i < 5; i++)
        {
            At(world.theWorld.myWorld.WorldToCell(Obj("checkpoint" + (i + 1)).transform.position));
            // Two Steps per checkpoint let the trigger register, after which trigger[i] is set and
            // step becomes 8 + i.
            Engine.Step();
            Engine.Step();
            Assert.True(t.trigger[i]);
            Assert.Equal(8 + i, step.GetValue(t));
        }
        Turn("TM");
        // After the fall the player is back at (21,2) with all 5 hearts, and the dialog holds the
        // helpDead speech object itself.
        Assert.Equal(Cell(21, 2), player.thePlayer.cellPosition);
        Assert.Equal(5, player.thePlayer.hp);
        Assert.Same(t.helpDead, t.dialog.speech);
    }

    [Fact]
    public void The_second_tutorial_helps_after_thirty_seconds_without_height()
    {
        Scene(2);
        Continue(1);
        // The in-game help appears only after 31 seconds of running without gaining height.
        Do("click Canvas/Draft/Start", "click " + Inv + "move", "click Canvas/Ingame/Run", "wait 29");
        Assert.False(Obj("Canvas/DialogIngame").activeSelf);
        Do("wait 2");
        Assert.Equal("No way up? Jump, then double jump in the air.", Text("Canvas/DialogIngame/sentence"));
    }
}

public class ScoreTests : System.IDisposable
{
    /// <summary>
    /// The local server gets its own URL, and the static HSController URLs are pointed at it in the
    /// constructor, before any test runs.
    /// </summary>
    readonly ScoreServer server = new ScoreServer();
    readonly StringWriter console = new StringWriter();

    public ScoreTests()
    {
        HSController.addScoreURL = server.url + "addscore.php?";
        HSController.highscoreURL = server.url + "display.php?";
        System.Console.SetOut(console);
    }

    public void Dispose()
    {
        server.Stop();
        // Standard output is put back as an autoflushing writer so that later tests print
        // normally.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
    }

    /// <summary>
    /// Starts a level, runs one move card, then places the player on the goal cell (19,2) so the
    /// win menu opens.
    /// </summary>
    static void Goal()
    {
        Level();
        Do("click Canvas/Ingame/Inventory/move", "click Canvas/Ingame/Run", "wait 0.2");
        At(Cell(19, 2));
        Do("wait 0.1");
    }

    [Fact]
    public void A_submitted_score_is_listed_with_the_shown_total()
    {
        // A row for bo is posted before the goal is reached, so the list shown on the win menu
        // already has one entry.
        new WWW(server.url + "addscore.php?l=Level1&u=bo&s=1&t=40&r=M");
        Goal();
        Assert.Equal("User\tScore\tTurns\nbo\t1\t40\n", Text("Canvas/Winmenu/highscores"));
        Do("type Canvas/Winmenu/name ann", "click Canvas/Winmenu/Submit", "wait 0.1");
        var total = Text("Canvas/Winmenu/total");
        // The submitted row uses the total shown on the menu and one turn, and it is listed above
        // bo's row.
        Assert.Equal($"User\tScore\tTurns\nann\t{total}\t1\nbo\t1\t40\n", Text("Canvas/Winmenu/highscores"));
        Assert.Equal("Submitted", Text("Canvas/Winmenu/Submit/label"));
    }

    [Fact]
    public void An_empty_name_posts_nothing()
    {
        Goal();
        Do("click Canvas/Winmenu/Submit", "wait 0.1");
        // With an empty name no addscore request is written to the console and the label keeps its
        // text.
        Assert.DoesNotContain("addscore", console.ToString());
        Assert.Equal("Submit", Text("Canvas/Winmenu/Submit/label"));
    }

    [Fact]
    public void With_the_server_stopped_the_list_stays_and_the_error_is_written()
    {
        Goal();
        // The server is stopped after the list has loaded, so the list stays unchanged and both
        // the posting and the getting error are written.
        server.Stop();
        Do("type Canvas/Winmenu/name ann", "click Canvas/Winmenu/Submit", "wait 0.1");
        Assert.DoesNotContain("ann", Text("Canvas/Winmenu/highscores"));
        Assert.Contains("There was an error posting the high score", console.ToString());
        Assert.Contains("There was an error getting the high score", console.ToString());
    }
}

public class ToolTests
{
    [Fact]
    public void PreviewUtil_renders_a_texture_of_the_asked_size()
    {
        // The texture's size must match the asked 64 by 32, whatever the sprite holds.
        var t = PreviewUtil.RenderStaticPreview(new Sprite { name = "card" }, 64, 32);
        Assert.Equal((64, 32), (t.width, t.height));
    }

    [Fact]
    public void Benchmark03_spawns_its_labels_with_either_text_type()
    {
        var font = new Font { material = new Material() };
        // Labels counts objects that carry either a TextMesh or a TextMeshPro.
        int Labels() => Engine.Objects().Count(g => g.GetComponent<TextMesh>() != null || g.GetComponent<TMPro.TextMeshPro>() != null);
        Scene(0);
        var bench = new GameObject("bench").AddComponent<TMPro.Examples.Benchmark03>();
        // One Step after adding the component with its defaults gives 12 labels.
        Engine.Step();
        Assert.Equal(12, Labels());
        Scene(0);
        bench = new GameObject("bench").AddComponent<TMPro.Examples.Benchmark03>();
        (bench.SpawnType, bench.NumberOfNPC, bench.TheFont) = (1, 3, font);
        Engine.Step();
        var labels = Engine.Objects().Select(g => g.GetComponent<TextMesh>()).Where(m => m != null).ToList();
        Assert.Equal(3, labels.Count);
        Assert.All(labels, m => Assert.Equal(("@", font, font.material), (m.text, m.font, m.GetComponent<Renderer>().sharedMaterial)));
    }
}
