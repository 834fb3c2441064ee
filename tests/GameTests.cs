/*
 * Each test starts from a freshly loaded main scene, sends text commands through Program.Do, then
 * checks objects, components and static game state. Console output is captured so that sounds,
 * which the AudioSource stub prints as "sound: name" lines, can be counted. Input lives in static
 * InputManager fields, so the constructor clears what a previous test left before loading. Join
 * and Fall build the two shared starting points: two players in the lobby, and two characters
 * falling.
 */
using System;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game offers, then the rules they rest on. Each loads the scene of
/// example/ and drives it with the start's commands, as a user would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects every console line from the constructor on, so Count gives totals since the test
    /// began, sounds played while the scene loads included.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test. The pads
    /// are copied with ToArray because Detach removes them from Devices inside the loop. Detaching
    /// also clears ActiveDevice and raises OnDeviceDetached. Every Key is released because held
    /// keys stay in the static set between tests.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        foreach (InputDevice pad in InputManager.Devices.ToArray())
            InputManager.Detach(pad);
        foreach (Key key in Enum.GetValues<Key>())
            InputManager.HoldKey(key, false);
        MainScene.Load();
    }

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Program.Do(line);
    }

    static GameObject Find(string name) { return Program.Find(name); }
    static bool Active(string name) { return GameObject.Find(name) != null; }
    /// <summary>
    /// After Fall, number 1 is the keyboard's character and number 2 is pad1's.
    /// </summary>
    static PlayerCharacter Character(int n) { return Find("Character(Clone)#" + n).GetComponent<PlayerCharacter>(); }
    /// <summary>
    /// The stub Animator's GetBool gives false for a name never set, so a character that was never
    /// stunned reads false.
    /// </summary>
    static bool Stunned(int n) { return Character(n).GetComponent<Animator>().GetBool("Stun"); }
    /// <summary>
    /// Matches whole trimmed lines, so a trailing carriage return does not matter. For example,
    /// five "sound: Punch" lines give 5.
    /// </summary>
    int Count(string text) { return output.ToString().Split('\n').Count(l => l.Trim() == text); }

    static void Join()
    {
        // The keyboard joins first, with E, so it becomes player one; pad1 must be attached before
        // its Action1 counts.
        Do("press keys E", "attach pad1", "press pad1 Action1");
    }

    // Keyboard and pad1 fall, both winners of a fight with no presses: Character#1 is the keyboard's.
    static void Fall()
    {
        Join();
        // E and Action1 ready both players, which starts the plane. The plane takes about 1.1 s
        // and the parachute fight about 3 s more, so 4.2 s leaves both characters falling.
        Do("press keys E", "press pad1 Action1", "wait 4.2");
    }

    static GameObject WaitFor(string name)
    {
        // Polls at most 90 times, half a second apart, which is 45 s of game time. It returns
        // Find's result even if the object never became active.
        for (int i = 0; i < 90 && !Active(name); i++)
            Do("wait 0.5");
        return Find(name);
    }

    // Presses the key of each prompt of the keyboard character's combo: X Blue, Y Yellow, B Red, A Green.
    static void FollowCombo()
    {
        // Prompts are answered in the order GetComponentsInChildren gives them. The sprite name's
        // index in "XYBA" picks the key from "QFRE": a B prompt gives index 2 and key R. A sprite
        // name that is none of those four letters gives index -1, and indexing throws.
        foreach (ComboInput step in Character(1).GetComponentsInChildren<ComboInput>())
            Do("press keys " + "QFRE"["XYBA".IndexOf(step.GetComponent<Image>().sprite.name)]);
    }

    [Fact]
    public void Join_and_leave_take_the_lowest_free_slot()
    {
        // pad1 joins first and takes Slot1 (red); the keyboard then takes Slot2 (blue).
        Do("attach pad1", "press pad1 Action1", "press keys E");
        Assert.Equal(new Color(1, 0, 0), Find("Slot1").GetComponent<Image>().color);
        Assert.Equal(new Color(0, 0, 1), Find("Slot2").GetComponent<Image>().color);
        Do("press keys E", "detach pad1");
        Assert.False(Active("Slot1"));
        Assert.Single(PlayerController.inst.players);
        // pad2 is second in the player list but gets playerNr 0, the number of the freed first
        // slot.
        Do("attach pad2", "press pad2 Action1", "press pad2 Action1");
        Assert.True(Active("Slot1"));
        Assert.Equal(0, PlayerController.inst.players[1].playerNr);
    }

    [Fact]
    public void Ready_and_unready_then_all_ready_start_the_plane()
    {
        Join();
        // A further E readies the keyboard player; R, the Red button, unreadies it.
        Do("press keys E");
        Assert.True(Active("Ready1"));
        Assert.Equal(1, Count("sound: click2"));
        Do("press keys R");
        Assert.False(Active("Ready1"));
        // Only pad1 is ready, so the lobby stays; the keyboard's E then makes everyone ready.
        Do("press pad1 Action1");
        Assert.Equal(GameState.PlayerSelect, GameController.state);
        Do("press keys E");
        Assert.Equal(GameState.WaitingForParachute, GameController.state);
    }

    [Fact]
    public void Plane_sequence_drops_the_parachute_into_the_fight()
    {
        Join();
        Do("press keys E", "press pad1 Action1");
        Assert.True(Active("Fire") && Active("Mig"));
        // Fire, Mig and the Explosion sound come at once; Spot and the parachute fight follow 1.1
        // s later.
        Assert.Equal(1, Count("sound: Explosion"));
        Do("wait 1.1");
        Assert.Equal(1, Count("sound: Spot"));
        Assert.Equal(GameState.ParachuteFight, GameController.state);
        Assert.True(Active("ParachuteFight"));
    }

    [Fact]
    public void Parachute_fight_is_won_by_the_most_Blue_presses()
    {
        Join();
        // The keyboard presses Blue twice (Q) and pad1 once (Action3), which gives three Click
        // sounds. The keyboard's 2 beats the pad's 1.
        Do("press keys E", "press pad1 Action1", "wait 1.1", "press keys Q", "press keys Q", "press pad1 Action3");
        Assert.Equal(3, Count("sound: Click"));
        // After 3 s the fight ends: the winner may move and the loser is stunned.
        Do("wait 3");
        Assert.Equal(GameState.Falling, GameController.state);
        Assert.True(Character(1).canMove);
        Assert.True(Stunned(2));
    }

    [Fact]
    public void The_fall_begins_with_a_character_per_player()
    {
        Fall();
        Assert.Equal(new Vector3(-6, 3, 0), Character(1).transform.position);
        Assert.Equal(new Vector3(6, 3, 0), Character(2).transform.position);
        // Character 2, pad1's, wears the colour of the second slot, blue.
        Assert.Equal(new Color(0, 0, 1), Find("Character(Clone)#2").transform.Find("Graphics").Find("Mask").GetComponent<SpriteRenderer>().color);
        Assert.False(Active("Lobby"));
        Assert.True(Active("Parachute") && Active("MigEnd") && Active("Crate(Clone)"));
        Assert.True(Active("Rock(Clone)") || Active("Meteor(Clone)"));
    }

    [Fact]
    public void Characters_move_turn_dash_and_dodge()
    {
        Fall();
        // D pushes right while LeftArrow turns; a z angle above 0 shows the turn.
        Do("hold keys D LeftArrow", "wait 0.5", "release keys D LeftArrow");
        Vector2 velocity = Character(1).GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.x > 0 && Character(1).transform.eulerAngles.z > 0);
        // With W held, Green dashes, adding at least 5 to the upward velocity.
        Do("hold keys W", "press keys E");
        Assert.True(Character(1).GetComponent<Rigidbody2D>().velocity.y >= velocity.y + 5f);
        // After 2.9 s, two Green presses 0.1 s apart start a dodge, which plays Dodge once and
        // ends within 0.5 s. Three seconds later, two presses with no wait between them dodge
        // again.
        Do("wait 2.9", "press keys E", "wait 0.1", "press keys E", "release keys W");
        Assert.True(Character(1).inDodge);
        Assert.Equal(1, Count("sound: Dodge"));
        Do("wait 0.5");
        Assert.False(Character(1).inDodge);
        Do("wait 3", "press keys E", "press keys E");
        Assert.True(Character(1).inDodge);
    }

    [Fact]
    public void A_second_Green_press_outside_the_window_gives_no_dodge()
    {
        Fall();
        // These two Green presses are 0.3 s apart, while 0.1 s dodges in the previous test, so the
        // window is shorter than 0.3 s.
        Do("press keys E", "wait 2.9", "press keys E", "wait 0.3", "press keys E");
        Assert.False(Character(1).inDodge);
        Assert.Equal(0, Count("sound: Dodge"));
    }

    [Fact]
    public void Five_punches_stun_the_held_player()
    {
        Fall();
        // Touching the other character lets Q grab it: it is parented to the ItemHolder and an X
        // prompt shows.
        Do("touch Character(Clone) Character(Clone)#2", "press keys Q");
        Assert.Equal(Find("ItemHolder").transform, Character(2).transform.parent);
        Assert.True(Active("X"));
        for (int i = 0; i < 5; i++)
            Do("press keys Q", "wait 0.3");
        // The grabbing press plays no Punch, so five sounds mean five punches, which stun and
        // release the held player.
        Assert.Equal(5, Count("sound: Punch"));
        Assert.True(Stunned(2));
        Assert.Null(Character(2).transform.parent);
        Assert.False(Character(1).holding);
    }

    [Fact]
    public void Five_defense_presses_free_the_held_player()
    {
        Fall();
        // After one punch, the held pad1 player presses Blue five times; it breaks free unstunned
        // and is sent upward.
        Do("touch Character(Clone) Character(Clone)#2", "press keys Q", "press keys Q", "wait 0.3");
        for (int i = 0; i < 5; i++)
            Do("press pad1 Action3");
        Assert.Equal(1, Count("sound: Punch"));
        Assert.False(Stunned(2));
        Assert.Null(Character(2).transform.parent);
        Assert.False(Character(1).holding);
        Assert.True(Character(2).GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void Items_spawn_around_the_middle_and_are_picked_up_and_thrown()
    {
        Fall();
        GameObject crate = Find("Crate(Clone)");
        // Crates spawn at distance 10 from the origin, checked to 3 decimal places.
        Assert.Equal(10f, crate.transform.position.magnitude, 3);
        Do("touch Character(Clone) Crate(Clone)", "press keys Q");
        Assert.True(Character(1).holding);
        Do("wait 0.2", "press keys Q");
        Assert.False(Character(1).holding);
        // The crate leaves from within 0.2 of (-6, 4), one unit above the keyboard character's
        // start, and moves right.
        Assert.True((crate.transform.position - new Vector3(-6, 4, 0)).magnitude < 0.2f);
        Assert.True(crate.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void The_parachute_is_taken_opened_with_the_combo_and_floats_away()
    {
        Fall();
        Do("touch Parachute Character(Clone)");
        Assert.True(Active("Y"));
        // Touching the parachute shows a Y prompt; F, the Yellow button, opens the combo.
        Do("press keys F");
        Assert.True(Active("ComboCanvas"));
        FollowCombo();
        Assert.Equal(1, Count("sound: Kaching"));
        // A finished combo plays Kaching and raises the background's gameSpeed to 3. Half a second
        // later, exactly one object named Character(Clone) is still active.
        Assert.Equal(3f, BackgroundController.inst.gameSpeed);
        Do("wait 0.5");
        Assert.Single(Engine.objects, g => g.name == "Character(Clone)" && g.activeInHierarchy);
    }

    [Fact]
    public void A_wrong_combo_button_cancels_the_combo()
    {
        Fall();
        Do("touch Parachute Character(Clone)", "press keys F");
        string first = Character(1).GetComponentInChildren<ComboInput>().GetComponent<Image>().sprite.name;
        // Q answers only an X prompt, so R against X, or Q against any other prompt, is always
        // wrong.
        Do("press keys " + (first == "X" ? "R" : "Q"));
        Assert.Equal(1, Count("sound: Eee"));
        Assert.False(Active("ComboCanvas"));
        // After the cancel, F starts a fresh combo, which can still be finished.
        Do("press keys F");
        FollowCombo();
        Assert.Equal(1, Count("sound: Kaching"));
    }

    [Fact]
    public void A_stunned_player_loses_the_parachute_and_cannot_retake_it_at_once()
    {
        Fall();
        Do("touch Parachute Character(Clone)", "untouch Parachute Character(Clone)");
        // pad1 dashes left into character 1, whose stun drops the parachute with Pdrop.
        Do("hold pad1 LeftStickLeft", "press pad1 Action1", "bump Character(Clone)#2 Character(Clone)");
        Assert.Equal(1, Count("sound: Pdrop"));
        Assert.Null(Character(1).parachute);
        // Retaking at once fails but succeeds after 0.35 s, so the lockout ends within that time.
        Do("touch Parachute Character(Clone)", "untouch Parachute Character(Clone)");
        Assert.False(Find("Parachute").GetComponent<Parachute>().taken);
        Do("wait 0.35", "touch Parachute Character(Clone)");
        Assert.Equal(Character(1), Find("Parachute").GetComponent<Parachute>().playerOwner);
    }

    [Fact]
    public void Only_a_fast_character_heading_at_another_stuns_it()
    {
        Fall();
        // A bump while standing still, and one while moving right away from character 1, stun
        // nobody.
        Do("bump Character(Clone)#2 Character(Clone)", "hold pad1 LeftStickRight", "wait 0.3");
        Do("bump Character(Clone)#2 Character(Clone)", "release pad1 LeftStickRight");
        Assert.False(Stunned(1));
        // Only the dash left, toward character 1, stuns it, and the character that hit is not
        // stunned.
        Do("hold pad1 LeftStickLeft", "press pad1 Action1", "bump Character(Clone)#2 Character(Clone)");
        Assert.True(Stunned(1));
        Assert.False(Stunned(2));
    }

    [Fact]
    public void Debris_stuns_or_kills_whoever_it_covers_until_late_in_the_fall()
    {
        Fall();
        // A rock over character 1 stuns it within 2 s; a meteor over character 2 disables its
        // PlayerCharacter and leaves gibs.
        Do("touch " + WaitFor("Rock(Clone)").name + " Character(Clone)", "wait 2");
        Assert.True(Stunned(1));
        PlayerCharacter second = Character(2);
        Do("touch " + WaitFor("Meteor(Clone)").name + " Character(Clone)#2", "wait 2");
        Assert.False(second.isActiveAndEnabled);
        Assert.True(Active("Gibs(Clone)"));
        // No debris may be active at any half-second check while gameProgress runs from 0.75 to
        // 0.95.
        while (BackgroundController.inst.gameProgress < 0.75f)
            Do("wait 1");
        while (BackgroundController.inst.gameProgress < 0.95f)
        {
            Do("wait 0.5");
            Assert.False(Active("Rock(Clone)") || Active("Meteor(Clone)"));
        }
    }

    [Fact]
    public void At_the_ground_those_without_an_open_parachute_splat_and_the_end_screen_shows()
    {
        Fall();
        Do("touch Parachute Character(Clone)", "press keys F");
        FollowCombo();
        // After 21 s the ground is reached: one Splat sounds, a SplatMask shows, and the end
        // screen fills Deaths1 and shows Avatar1.
        Do("wait 21");
        Assert.Equal(1, Count("sound: Splat"));
        Assert.True(Find("Character(Clone)").transform.Find("Graphics").Find("SplatMask").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("10 X Deaths", Find("Deaths1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(Active("Avatar1(Clone)"));
    }

    [Fact]
    public void Start_goes_back_to_the_lobby()
    {
        Fall();
        // After 61 s, Start on pad1 brings back the lobby, with no characters or players left.
        Do("wait 61", "press pad1 Start");
        Assert.Equal(GameState.PlayerSelect, GameController.state);
        Assert.True(Active("PressToJoin"));
        Assert.False(Active("Character(Clone)") || Active("Player(Clone)"));
    }

    [Fact]
    public void Sounds_vary_in_pitch_the_camera_shakes_and_settles_and_decorations_turn()
    {
        Fall();
        float turn = Find("Propeller").transform.eulerAngles.z;
        // The punch plays through a SoundSource with varied pitch and shakes the camera, which is
        // back at zero 0.5 s later.
        Do("touch Character(Clone) Character(Clone)#2", "press keys Q", "press keys Q", "wait 0.25");
        float pitch = Find("SoundSource(Clone)").GetComponent<AudioSource>().pitch;
        Assert.True(pitch >= 0.95f && pitch <= 1.05f && pitch != 1f);
        Assert.NotEqual(Vector3.zero, Find("Camera").transform.position);
        Do("wait 0.5");
        Assert.Equal(Vector3.zero, Find("Camera").transform.position);
        // The propeller has turned since the fall began.
        Assert.NotEqual(turn, Find("Propeller").transform.eulerAngles.z);
    }
}
