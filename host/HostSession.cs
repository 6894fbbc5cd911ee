// The host's command loop: loads a scene, then runs the player's commands one a line and prints
// what happens. Tests drive it the same way: new HostSession("MenuScene").Run("click BtnRight").
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

/// <summary>
/// A session loads one scene and runs commands against it. The Tee, the last-load frame and the
/// registered scenes are static, so all sessions in the process share them, while each instance
/// only remembers where its own output begins.
/// </summary>
public class HostSession
{
    /// <summary>
    /// Installed as Console.Out by the first session. Every later session and command measures its
    /// output as offsets into the text this writer keeps.
    /// </summary>
    static Tee tee;
    /// <summary>
    /// Frame number of the most recent scene load, written by the load handler below. It starts at
    /// -1, before any load has been seen.
    /// </summary>
    static int loadedAt = -1;
    /// <summary>
    /// Tee length when this session began, so Output leaves out text printed by earlier sessions in
    /// the same process.
    /// </summary>
    readonly int start;

    /// <summary>Resets the engine and the prefs (read from prefsFile when given), then loads the scene.</summary>
    public HostSession(string scene = "Loader", string prefsFile = null)
    {
        // Redirection, the load hook and scene registration happen on the first construction only.
        // Doing them again would wrap the Tee in a second Tee and add a second handler, so each
        // scene line would print twice.
        if (null == tee)
        {
            tee = new Tee(System.Console.Out);
            System.Console.SetOut(tee);
            // The handler records the frame of each load so settle can step past it. The scene
            // marker it prints becomes part of the returned output of whichever command caused the
            // load.
            Engine.SceneLoaded += name =>
            {
                loadedAt = Time.frameCount;
                System.Console.WriteLine("[scene " + name + "]");
            };
            Scenes.Register();
        }
        // The engine and prefs are reset for every session. start is read after the reset and
        // before the load, so text printed by the load itself, such as the scene marker, falls
        // inside Output.
        Engine.Reset();
        PlayerPrefs.UseFile(prefsFile);
        start = tee.Length;
        Engine.LoadScene(scene);
        // Settling here means the constructor returns with the new scene's first frame already
        // stepped.
        settle();
    }

    /// <summary>Set by quit or when the game quits.</summary>
    public bool Ended { get; private set; }

    /// <summary>Everything printed since the session began.</summary>
    public string Output
    {
        // Runs from this session's start offset to the current end, so the text grows as commands
        // run.
        get { return tee.Since(start); }
    }

    /// <summary>Runs one command and returns what it printed (it is printed too).</summary>
    public string Run(string line)
    {
        // Offset before the command, so the returned text is only what this command and the frames
        // stepped after it printed.
        int from = tee.Length;
        // Splitting drops empty entries, so "click   BtnRight" gives two words. A blank line gives
        // none: it runs nothing, but it still settles and checks for quit.
        string[] w = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // The trimmed line is passed as well because "type" keeps everything after its second
            // word, spaces included.
            if (0 < w.Length) run(w, line.Trim());
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
        {
            // Only malformed commands land here. An unknown verb or a bad number gives
            // FormatException, and a missing argument such as a bare "click" gives
            // IndexOutOfRangeException. The reply is "? " plus the line, and any other exception
            // propagates.
            System.Console.WriteLine("? " + line.Trim());
        }
        // Settling after every command means a command that loads a scene returns with that
        // scene's first frame already run.
        settle();
        // Ended only ever turns on here, so a later command cannot clear it.
        Ended |= Engine.QuitRequested;
        return tee.Since(from);
    }

    /// <summary>Closes the game as the player does: the scripts get OnApplicationQuit once.</summary>
    public void Close()
    {
        // Quit is issued only when the game has not already asked for it.
        if (!Engine.QuitRequested) Application.Quit();
        Ended = true;
    }

    /// <summary>A scene just loaded is shown after its first frame, as Unity draws it.</summary>
    static void settle()
    {
        while (loadedAt == Time.frameCount && !Engine.QuitRequested) Engine.Step();
    }

    /// <summary>
    /// Dispatches on the first word. Input commands (tap, drag, click, key) break out of the switch
    /// to step one frame. wait, type, show and quit return without that step, and so does every
    /// early return for a missing camera, point or control.
    /// </summary>
    void run(string[] w, string line)
    {
        switch (w[0])
        {
            case "wait":
                // A missing argument throws IndexOutOfRangeException, and a malformed number
                // throws FormatException from num; Run reports both.
                Engine.Run(num(w[1]));
                return;
            case "tap":
                if (!onGround(w)) return;
                // Only the first point is used. "tap 1 2 3 4" parses two points and taps at the
                // screen position of world (1, 0, 2).
                Vector2 touch = points(w)[0];
                game(() => EasyTouch.SimpleTap(touch));
                break;
            case "drag":
                if (!onGround(w)) return;
                Vector2[] stroke = points(w);
                // The whole stroke is passed, one screen point per coordinate pair.
                game(() => EasyTouch.DragThrough(stroke));
                break;
            case "click":
                // A button that is disabled or not interactable counts as missing, so the command
                // prints "no Button" plus the name and steps no frame.
                Button b = find<Button>(w[1], x => x.enabled && x.interactable);
                if (null == b) return;
                // game wraps the listeners, so an exception in one of them is logged and the frame
                // after it still runs.
                game(b.onClick.Invoke);
                break;
            case "type":
                InputField f = find<InputField>(w[1], x => true);
                // The text is everything after the second space of the trimmed line. For example,
                // "type InputName red team" sets "red team", and "type InputName" clears the
                // field.
                if (null != f) f.text = 2 < w.Length ? line.Split(' ', 3)[2] : "";
                return;
            case "key":
                // "Escape" or a digit, mapped by enum arithmetic: "1" gives Alpha1 and "3" gives
                // Alpha1 + 2 = Alpha3. A word that is not a number throws FormatException.
                Engine.PressKey("Escape" == w[1] ? KeyCode.Escape : KeyCode.Alpha1 + int.Parse(w[1]) - 1);
                break;
            case "show":
                show();
                return;
            case "quit":
                Close();
                return;
            default:
                // Unknown verbs throw so that Run prints the "? line" reply.
                throw new System.FormatException();
        }
        // An input takes effect within one frame.
        Engine.Step();
    }

    /// <summary>Runs the game's input handlers; what they throw is logged and play goes on, as in Unity.</summary>
    static void game(System.Action handlers)
    {
        // CallStarts is inside the same try as the handlers, so an exception from either is logged
        // and the command still steps its frame.
        try
        {
            Engine.CallStarts();
            handlers();
        }
        catch (System.Exception e)
        {
            // Logged, not rethrown, so game errors never reach Run's catch and are never reported
            // as malformed commands.
            Debug.LogException(e);
        }
    }

    static float num(string s)
    {
        // With the invariant culture the decimal point is always ".". So "1.5" parses, while "1,5"
        // throws FormatException, which Run reports.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>A touch needs a camera to look through and at least one point.</summary>
    static bool onGround(string[] w)
    {
        // Needs at least three words: the verb and one x z pair. The camera check wins, so "tap 3"
        // with no camera prints "no camera".
        if (null != Camera.main && 2 < w.Length) return true;
        // The "? " reply rejoins the words with single spaces, so extra spacing in the input is
        // not echoed.
        System.Console.WriteLine(null == Camera.main ? "no camera" : "? " + string.Join(" ", w));
        return false;
    }

    /// <summary>The world points (X, 0, Z) of the command as screen points.</summary>
    static Vector2[] points(string[] w)
    {
        // Holds (w.Length - 1) / 2 points, and a trailing odd number is dropped. "drag 0 0 4 4 8"
        // has six words, giving two points. Each x z goes on the ground plane, y = 0, and is
        // projected through the main camera; the screen depth is thrown away.
        Vector2[] pts = new Vector2[(w.Length - 1) / 2];
        for (int i = 0; i < pts.Length; i++)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(num(w[1 + 2 * i]), 0f, num(w[2 + 2 * i])));
            pts[i] = new Vector2(p.x, p.y);
        }
        return pts;
    }

    /// <summary>
    /// Returns the first match in FindObjectsOfType order. If several objects share the name, which
    /// one wins depends on that order.
    /// </summary>
    static T find<T>(string name, System.Predicate<T> usable) where T : Component
    {
        foreach (T c in UObject.FindObjectsOfType<T>())
        {
            if (c.name == name && usable(c)) return c;
        }
        System.Console.WriteLine("no " + typeof(T).Name + " " + name);
        return null;
    }

    /// <summary>
    /// A component counts as screen UI only when no ATargetable sits among its parents. This keeps
    /// texts and images hung on world objects out of show's UI lines.
    /// </summary>
    static bool onScreen(Component c)
    {
        return null == c.GetComponentInParent<ATargetable>();
    }

    static string at(Vector3 p)
    {
        // Prints x and z to one decimal and leaves y out. For example, (3.27, 0, -1) prints as
        // "(3.3, -1.0)".
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.z);
    }

    /// <summary>Prints the screen: scene, camera, UI, teams, barracks, trees and pickups.</summary>
    static void show()
    {
        // Every line is built first and then written in one call at the end.
        StringBuilder s = new StringBuilder();
        s.AppendFormat(CultureInfo.InvariantCulture, "scene {0} time {1:0.00}\n", Engine.ActiveScene, Time.time);
        Camera cam = Camera.main;
        if (null != cam)
        {
            Behaviour gray = cam.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>();
            // " gray" is printed only when a Grayscale effect exists and is enabled. The maps add
            // it switched off.
            s.AppendFormat(CultureInfo.InvariantCulture, "camera {0} size {1:0.0}{2}\n", at(cam.transform.position),
                cam.orthographicSize, null != gray && gray.enabled ? " gray" : "");
        }
        foreach (Text t in UObject.FindObjectsOfType<Text>())
        {
            // Multi-line texts are flattened with " | " so each text stays on one output line.
            if (t.enabled && onScreen(t)) s.Append("text " + t.name + ": " + t.text.Trim().Replace("\n", " | ") + "\n");
        }
        // Input fields are listed whatever their state, empty ones included.
        foreach (InputField f in UObject.FindObjectsOfType<InputField>()) s.Append("input " + f.name + ": " + f.text + "\n");
        foreach (Image i in UObject.FindObjectsOfType<Image>())
        {
            // overrideSprite is the sprite actually shown, which is the plain sprite when no
            // override is set.
            if (i.enabled && null != i.overrideSprite && onScreen(i)) s.Append("image " + i.name + ": " + i.overrideSprite.name + "\n");
        }
        foreach (Slider b in UObject.FindObjectsOfType<Slider>())
        {
            // Bars under the GameHUD are listed plainly. Others, such as unit health or barrack
            // stock, also get their position, and values print with up to two decimals, as in
            // "12.5/100".
            string where = null == b.GetComponentInParent<GameHUD>() ? " at " + at(b.transform.position) : "";
            s.AppendFormat(CultureInfo.InvariantCulture, "bar {0}{1}: {2:0.##}/{3:0.##}\n", b.name, where, b.value, b.maxValue);
        }
        List<string> buttons = new List<string>();
        foreach (Button b in UObject.FindObjectsOfType<Button>())
        {
            // Every button is listed. Those marked "(off)" are exactly the ones click refuses.
            buttons.Add(b.name + (b.enabled && b.interactable ? "" : "(off)"));
        }
        if (0 < buttons.Count) s.Append("buttons: " + string.Join(" ", buttons) + "\n");
        List<AIController> teams = new List<AIController>(UObject.FindObjectsOfType<AIController>());
        // Sorting by TeamID keeps the team lines in a stable order regardless of the order
        // FindObjectsOfType returns.
        teams.Sort((a, b) => a.TeamID.CompareTo(b.TeamID));
        foreach (AIController c in teams) s.Append(team(c) + "\n");
        foreach (ABarrack b in UObject.FindObjectsOfType<ABarrack>()) s.Append("barrack at " + at(b.transform.position) + "\n");
        List<string> trees = new List<string>();
        foreach (AObstacle o in UObject.FindObjectsOfType<AObstacle>()) trees.Add(at(o.transform.position));
        if (0 < trees.Count) s.Append("trees " + trees.Count + ": " + string.Join(" ", trees) + "\n");
        foreach (DroppedPickup p in UObject.FindObjectsOfType<DroppedPickup>())
        {
            // A pickup is shown only while it is not hidden and its collider is enabled. Anything
            // that is not a bubble prints as a tombstone.
            if (!p.HasHidden && p.GetComponent<Collider>().enabled) s.Append((p is DroppedPickup_Bubble ? "bubble" : "tombstone") + " at " + at(p.transform.position) + "\n");
        }
        System.Console.Write(s.ToString());
    }

    static string team(AIController c)
    {
        AAgent hero = c.TeamHero;
        TeamInfoComponent info = null != hero ? hero.GetComponent<TeamInfoComponent>() : null;
        // The name is the hero's AiName when there is one, otherwise the controller object's name.
        string name = null != info && !string.IsNullOrEmpty(info.AiName) ? info.AiName : c.name;
        // "(down)" marks a paused AI, and a team without a ScoreComp shows score 0.
        string line = "team " + c.TeamID + " " + name + (c.IsPauseAI ? " (down)" : "")
            + " lv " + c.CurrentLevel + " score " + (null != c.ScoreComp ? c.ScoreComp.CurrentScore : 0)
            + " troops " + c.TeamPopulationCount + "/" + c.ReasearchComp.TroopsUpperLimit;
        return line + (null != hero ? " hero " + hero.Health + "/" + hero.MaxHealth + " at " + at(hero.Location) : " no hero");
    }

    /// <summary>Writes through to the console and keeps what was written, so a command returns its output.</summary>
    sealed class Tee : TextWriter
    {
        /// <summary>
        /// The console writer that was current before redirection; everything still reaches it.
        /// </summary>
        readonly TextWriter inner;
        /// <summary>
        /// Only ever appended to, so any offset taken from Length earlier stays valid for Since.
        /// </summary>
        readonly StringBuilder kept = new StringBuilder();

        public Tee(TextWriter inner)
        {
            this.inner = inner;
        }

        public override Encoding Encoding
        {
            get { return inner.Encoding; }
        }

        public int Length
        {
            // Every read and append of kept takes this same lock.
            get { lock (kept) return kept.Length; }
        }

        public string Since(int from)
        {
            // Returns text from the offset to the current end. from must not exceed Length, which
            // holds for offsets taken from Length earlier.
            lock (kept) return kept.ToString(from, kept.Length - from);
        }

        /// <summary>
        /// The base TextWriter routes its other Write and WriteLine calls into these overloads, so
        /// keeping text in these three captures all console output.
        /// </summary>
        public override void Write(char value)
        {
            lock (kept) kept.Append(value);
            inner.Write(value);
        }

        public override void Write(string value)
        {
            lock (kept) kept.Append(value);
            inner.Write(value);
        }

        public override void Write(char[] buffer, int index, int count)
        {
            lock (kept) kept.Append(buffer, index, count);
            inner.Write(buffer, index, count);
        }

        public override void Flush()
        {
            // Only the inner writer is flushed; the kept text needs no flushing.
            inner.Flush();
        }
    }
}
