// The engine's part of the start: builds the scene "Main" as the engine's scene file would, with
// the scripts' public fields wired, blank sprites, silent clips and blank placeholder prefabs.
using System.Collections.Generic;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>
    /// Roots made by New wait here, inactive, until Build has wired everything. The list is static,
    /// so it is cleared at the start of each build.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Load()
    {
        // Registering Build under "Main" before LoadScene lets the SceneManager build the scene
        // from code. The Engine.Frame that follows runs one frame, ending in
        // SceneManager.EndOfFrame, before Program reads any command.
        SceneManager.builders["Main"] = Build;
        SceneManager.LoadScene("Main");
        Engine.Frame();
    }

    static void Build()
    {
        // Build stays registered, so it may run again whenever "Main" is loaded. Clearing keeps
        // the roots of an earlier build from being switched on again by the loop at the end.
        roots.Clear();
        New("InControl").AddComponent<InControlManager>();
        New("Camera").AddComponent<CameraController>();
        var game = New("GameController").AddComponent<GameController>();
        var players = New("PlayerController").AddComponent<PlayerController>();
        // The Player prefab is an asset, so the Player added to it gets no Awake or Update.
        // PlayerController copies it with Instantiate. The copy's playerCharacterPrefab still
        // points at the Character asset, because that asset lies outside the copied hierarchy.
        players.playerPrefab = Engine.Prefab("Player");
        players.playerPrefab.AddComponent<Player>().playerCharacterPrefab = Character();
        // The positions are the corners (±6, ±3). The four colours cap the lobby at four players,
        // because Join gives up once the lowest free number reaches playerColors.Length.
        players.playerPositions = new List<Vector3> { new Vector3(-6, 3, 0), new Vector3(6, 3, 0), new Vector3(-6, -3, 0), new Vector3(6, -3, 0) };
        players.playerColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
        // At gameSpeed 1, each 1/60 s frame of Falling adds (1/60)/60 to gameProgress, so the fall
        // ends after 60 s. Run entirely at a speedAfterParachute of 3, it would end after 20 s.
        New("Background").AddComponent<BackgroundController>().fallTime = 60f;
        var sound = New("Sound").AddComponent<SoundController>();
        // SoundController copies this asset under its own object for each sound, so this
        // SoundSource is only a template.
        sound.soundSourcePrefab = Engine.Prefab("SoundSource").AddComponent<SoundSource>();
        sound.sounds = new List<AudioClip>();
        // These names must match the names passed to PlaySound, which logs an error for any other.
        // Each copy of the source is destroyed 0.3 s after it starts, that being the clip's
        // length.
        foreach (string name in "Explosion Spot Click click2 Kaching Aaa Eee Punch Stun Pdrop Dodge POpen Splat Death1 Death2".Split(' '))
            sound.sounds.Add(new AudioClip { name = name, length = 0.3f });

        var lobby = New("Lobby").AddComponent<UI_PlayerSelect>();
        lobby.pressAToPlay = Text(lobby.gameObject, "PressToJoin", "Press Green to join");
        lobby.playerImages = new Image[4];
        lobby.playerReady = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // The slots sit 4 units apart: i = 0, 1, 2, 3 gives x = -6, -2, 2, 6.
            lobby.playerImages[i] = New("Slot" + (i + 1), lobby.gameObject, i * 4 - 6, 0).AddComponent<Image>();
            lobby.playerReady[i] = Text(lobby.playerImages[i].gameObject, "Ready" + (i + 1), "Ready");
        }
        lobby.paratchureFight = Text(lobby.gameObject, "ParachuteFight", "Mash Blue for the parachute!").gameObject;

        // Plane is a root at (0, 6), and the children below are placed relative to it.
        var plane = New("Plane", null, 0, 6);
        plane.AddComponent<Animator>().clips.Add(new AnimationClip("Start", (0.5f, "NotifySpot"), (1f, "NotifyParachuteDrop")));
        var display = plane.AddComponent<ParachuteFightDisplay>();
        // Hidden children start inactive. When Plane is switched on, Engine.Switch skips any child
        // whose activeSelf is false, so these get no Awake until they are shown.
        display.fireEffect = Hidden(New("Fire", plane));
        display.mig = Hidden(New("Mig", plane, -8, 0));
        display.migEnd = Hidden(New("MigEnd", plane, 8, 0));
        New("Propeller", plane, 0, 1).AddComponent<AutoRotate>().rotation = 360f;

        game.debrisSpawner = New("DebrisSpawner").AddComponent<DebrisSpawner>();
        // The two debris kinds differ only in killOnHit: false for Rock, true for Meteor.
        game.debrisSpawner.debris = new List<GameObject> { Debris("Rock", false), Debris("Meteor", true) };
        game.itemSpawner = New("ItemSpawner").AddComponent<ItemSpawner>();
        // The crate is another asset and is ItemSpawner's only entry. It carries a trigger
        // CircleCollider2D, and Engine.Touch needs an enabled collider on it before any contact
        // reaches it.
        var crate = Engine.Prefab("Crate");
        crate.AddComponent<Item>();
        crate.AddComponent<CircleCollider2D>().isTrigger = true;
        game.itemSpawner.items = new List<GameObject> { crate };

        // New is used here only for the position (0, 2). Taking the parachute out of roots makes
        // the final loop leave it inactive. GameController.SetState(Falling) switches it on, and
        // only then does it wake.
        game.parachute = New("Parachute", null, 0, 2);
        roots.Remove(game.parachute);
        game.parachute.AddComponent<Rigidbody2D>();
        game.parachute.AddComponent<Parachute>().parachuteLostForce = 50f;
        game.parachute.AddComponent<CircleCollider2D>().isTrigger = true;

        var end = New("EndScreen").AddComponent<UI_EndScreen>();
        // The end screen's parts hang under EndCanvas. Place1 and Place2 are direct children at x
        // = -6 and -2, while Place3 and Place4 sit inside Slot3 and Slot4 at x = 2 and 6.
        end.holder = New("EndCanvas", end.gameObject);
        var canvas = end.holder.AddComponent<cs_EndGameCanvas>();
        canvas.deaths1stPlayer = Tmp(end.holder, "Deaths1");
        canvas.deaths2ndPlayer = Tmp(end.holder, "Deaths2");
        canvas.aeaths3thPlayer = Tmp(end.holder, "Deaths3");
        canvas.deaths4thPlayer = Tmp(end.holder, "Deaths4");
        canvas.avater1stPlace = New("Place1", end.holder, -6, 0);
        canvas.avater2ndPlace = New("Place2", end.holder, -2, 0);
        canvas.avater3thSlote = New("Slot3", end.holder, 2, 0);
        canvas.avater3thPlace = New("Place3", canvas.avater3thSlote);
        canvas.avater4thSlote = New("Slot4", end.holder, 6, 0);
        canvas.avater4thPlace = New("Place4", canvas.avater4thSlote);
        // There is one avatar asset for each place, plus AvatarNone, and each carries an Image.
        canvas.player1stPrefab = Avatar("Avatar1");
        canvas.player2ndPrefab = Avatar("Avatar2");
        canvas.player3thPrefab = Avatar("Avatar3");
        canvas.player4thPrefab = Avatar("Avatar4");
        canvas.playerNonePrefab = Avatar("AvatarNone");

        // Every object is wired before any Awake, as when the engine loads a scene.
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    /// <summary>
    /// Builds the Character asset that each Player copies. Its children are parented under the
    /// asset, so none of them enter roots, and all stay inactive in the hierarchy like the asset
    /// itself.
    /// </summary>
    static GameObject Character()
    {
        var g = Engine.Prefab("Character");
        g.tag = "Player";
        g.AddComponent<CircleCollider2D>();
        g.AddComponent<Animator>().clips.AddRange(new[]
        {
            new AnimationClip("Punch", (0.2f, "OnPanchAnimNotify")),
            new AnimationClip("Dodge", (0.5f, "OnDodgeEnd")),
            new AnimationClip("Character_OpenParachute", (0.5f, "SetParachuteAsOpened")),
            new AnimationClip("Splat", (0.3f, "PerformSplat")),
        });
        var c = g.AddComponent<PlayerCharacter>();
        c.movementForce = 300f;
        c.torqueForce = 300f;
        // ComboSize is set before the loop below and decides how many combo images it makes. A
        // value of 3 gives Combo1 to Combo3 at x = -1, 0, 1 under ComboCanvas.
        c.ComboSize = 3;
        c.graphicHolder = New("Graphics", g);
        c.itemHolder = New("ItemHolder", g, 0, 1);
        c.parachuteHolder = New("ParachuteHolder", g, 0, 0.5f);
        // Mask and Body show from the start. The splat sprites are built disabled and stay unseen
        // until something enables them.
        c.mask = Sprite(c.graphicHolder, "Mask", true);
        c.body = Sprite(c.graphicHolder, "Body", true);
        c.splatMask = Sprite(c.graphicHolder, "SplatMask", false);
        c.splatBody = Sprite(c.graphicHolder, "SplatBody", false);
        // The A, X and Y prompts start visible, and B starts hidden.
        c.uiA = Sprite(g, "A", true).gameObject;
        c.uiX = Sprite(g, "X", true).gameObject;
        c.uiY = Sprite(g, "Y", true).gameObject;
        c.uiB = Hidden(Sprite(g, "B", true).gameObject);
        c.canvasHolder = Hidden(New("ComboCanvas", g, 0, 1.5f));
        for (int i = 0; i < c.ComboSize; i++)
        {
            var image = New("Combo" + (i + 1), c.canvasHolder, i - 1, 0).AddComponent<Image>();
            image.gameObject.AddComponent<ComboInput>().ComboImage = image;
        }
        c.openedParachute = Hidden(New("OpenedParachute", g, 0, 1));
        New("Parachute", c.openedParachute).AddComponent<MeshRenderer>();
        c.gibsPrefab = Engine.Prefab("Gibs");
        c.bloodEffect = Engine.Prefab("Blood");
        c.bloodEffectTime = 0.5f;
        c.splatEffect = Engine.Prefab("SplatEffect");
        return g;
    }

    // Its default clip lands it after 2 s, hitting whoever it covers, and ends its flight at 2.5 s.
    static GameObject Debris(string name, bool killOnHit)
    {
        var g = Engine.Prefab(name);
        g.AddComponent<MapDebris>().killOnHit = killOnHit;
        g.GetComponent<PolygonCollider2D>().isTrigger = true;
        var anim = g.AddComponent<Animator>();
        anim.clips.Add(new AnimationClip("Fall", (2f, "DamageAllInCollider"), (2.5f, "EndDebrisFlight")));
        anim.defaultClip = "Fall";
        return g;
    }

    // A root waits inactive until the whole scene is wired; a child goes under its parent.
    static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent == null)
        {
            g.SetActive(false);
            roots.Add(g);
        }
        else
            g.transform.SetParent(parent.transform, false);
        // The position is set after parenting. SetParent with false keeps the local position, so x
        // and y are relative to the parent, or world coordinates for a root.
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// This only clears activeSelf. For a child whose parent is already inactive, activeInHierarchy
    /// does not change, so no message is sent.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static Text Text(GameObject parent, string name, string text)
    {
        var t = New(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(GameObject parent, string name)
    {
        return New(name, parent).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Each renderer gets a blank Sprite named after its object, and Program.Show prints that name
    /// for every enabled renderer.
    /// </summary>
    static SpriteRenderer Sprite(GameObject parent, string name, bool enabled)
    {
        var r = New(name, parent).AddComponent<SpriteRenderer>();
        r.sprite = new Sprite { name = name };
        r.enabled = enabled;
        return r;
    }

    static GameObject Avatar(string name)
    {
        var g = Engine.Prefab(name);
        g.AddComponent<Image>();
        return g;
    }
}
