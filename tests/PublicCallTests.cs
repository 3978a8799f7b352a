/*
 * Calls public members of game components directly, outside the button commands, and checks undo
 * snapshots, camera scaling, visual effects, transform and component helpers, the resource manager
 * and a saved setting. Private fields are set through reflection, and the engine clock is advanced
 * by hand so timed coroutines and destruction can be seen.
 */
using System;
using System.Reflection;
using System.Threading;
using Play;
using UnityEngine;
using Xunit;

public class PublicCallTests : GameTest
{
    /// <summary>
    /// Writes a private instance field by name; GetField returns null for a wrong name, and
    /// SetValue on that null throws.
    /// </summary>
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void UndoStepsBackOneSnapshotAndKeepsTheFirst()
    {
        // Earth sits at (12,1), and the player and block start on row 14 at columns 1 and 2;
        // stepping right pushes the block to column 3.
        Play(1, "E", ".", "PB.");
        var block = MapCreate.instance.blocks[0];
        var earth = UnityEngine.Object.FindObjectOfType<HuangTu>();
        Player.Save();
        block.Save();
        earth.Save();
        Do("d");
        earth.gameObject.SetActive(false);
        Player.Save();
        block.Save();
        earth.Save();
        // After two saves, one Re brings back the state of the first save from before the push,
        // including the earth's active flag and the map codes.
        Player.Re();
        block.Re();
        earth.Re();
        Assert.Equal((14, 1, 1f), (Player.X, Player.Y, Player.transform.rotation.w));
        Assert.Equal((14, 2, GameDataX(2)), (block.Pos.x, block.Pos.y, block.transform.position.x));
        Assert.Equal(new[] { 11, 4, 5, 1 }, new[] { Map[14, 1], Map[12, 1], Map[14, 2], Map[14, 3] });
        Assert.True(earth.gameObject.activeSelf);
        // A further Re stays at the first snapshot instead of going past it.
        Player.Re();
        block.Re();
        Assert.Equal((1, 2), (Player.Y, block.Pos.y));
    }

    /// <summary>
    /// World x of a board column; column 2, for example, sits at StartX plus twice OffsetX.
    /// </summary>
    static float GameDataX(int column)
    {
        return Data.GameData.StartX + column * Data.GameData.OffsetX;
    }

    [Fact]
    public void CameraScallerKeepsTheDesignWidthOnAnotherScreen()
    {
        Screen.width = 1024;
        Screen.height = 768;
        Play(1, "P");
        // The expected size is 5 × (1334/750) / (1024/768) ≈ 5 × 1.7787 / 1.3333 ≈ 6.67.
        Assert.Equal(5 * (1334f / 750) / (1024f / 768), Camera.main.orthographicSize, 4);
    }

    [Fact]
    public void EffectsFlickerSwapFadeBurnOutAndSpin()
    {
        Host.Begin();
        Engine.Step();
        var go = new GameObject("Effects");
        var renderer = go.AddComponent<SpriteRenderer>();
        var flicker = go.AddComponent<MaterialColorChanger>();
        flicker.Render = renderer;
        flicker.NewColor = Color.black;
        var swapper = go.AddComponent<MaterialSwapper>();
        SetField(swapper, "newMaterial", new Material { color = new Color(1, 0, 0, 1) });
        var fade = go.AddComponent<TransparencyFade>();
        var bare = new GameObject("Bare").AddComponent<TransparencyFade>();
        var spin = go.AddComponent<AdditiveTransform>();
        var burst = new GameObject("Burst");
        var master = burst.AddComponent<ParticleMaster>();
        SetField(master, "waitForAudioSource", true);
        new GameObject("Sparks").AddComponent<ParticleSystem>().transform.parent = burst.transform;
        burst.GetComponentInChildren<ParticleSystem>().duration = 0;
        Engine.Step();

        flicker.FlickerColor(0.5f);
        Engine.Run(0.5f);
        // Half a second into a 0.5 s flicker the red channel is near black's 0, and after another
        // half second it is back near 1.
        Assert.True(renderer.material.color.r < 0.1f);
        Engine.Run(0.5f);
        Assert.True(renderer.material.color.r > 0.9f);
        flicker.StopAllCoroutines();
        swapper.SwapNew();
        Assert.Equal(new Color(1, 0, 0, 1), renderer.material.color);
        fade.FadeOut(0.2f);
        Engine.Run(0.3f);
        Assert.Equal(0, renderer.material.color.a);
        fade.FadeIn(0.2f);
        Engine.Run(0.3f);
        Assert.Equal(1, renderer.material.color.a);
        // The fade on an object without a renderer runs on a background thread with a two-second
        // Join, so a hang fails the test instead of blocking it.
        var fading = new Thread(() => bare.FadeOut(0.2f)) { IsBackground = true };
        fading.Start();
        Assert.True(fading.Join(2000));

        spin.Rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        Engine.Run(2 / 30f);
        // A quaternion z of magnitude 1 is a half turn about z, which is two 90-degree rotations
        // over the time run.
        Assert.Equal(1, Math.Abs(go.transform.localRotation.z), 4);

        burst.AddComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audios/open"));
        // With waitForAudioSource set and a zero-length particle system, the burst must outlive
        // one step while the clip plays and be destroyed within 0.1 s.
        master.Emit(false);
        Engine.Step();
        Assert.True(burst);
        Engine.Run(0.1f);
        Assert.False(burst);
    }

    [Fact]
    public void HelpersFindKeepAddLoadAndSave()
    {
        Host.Begin();
        var root = new GameObject("Root");
        var leaf = new GameObject("Leaf");
        new GameObject("Child").transform.parent = root.transform;
        leaf.transform.parent = root.transform.Find("Child");
        var other = new GameObject("Other");
        Assert.Same(leaf.transform, root.transform.FindEx("Leaf"));
        Assert.Null(root.transform.FindEx("None"));
        OtherEx.DontDestroyOnLoad("Root");
        Engine.Step();
        // Root and its nested Leaf are still there after the step because Root was kept by name,
        // while Other is gone.
        Assert.True(root && leaf && !other);
        var renderer = root.GetOrAddComponent<SpriteRenderer>();
        Assert.Same(renderer, root.GetOrAddComponent<SpriteRenderer>());

        Assert.Null(ResManager.Instance.GetPrefabs("Nothing"));
        Assert.Equal(1, Printed("error: Nothing is not found"));
        var res = new ResManager();
        Assert.NotNull(res.GetSprite(Data.MapType.role));
        res.Dispose();
        // After Dispose the manager can no longer look up sprites and throws.
        Assert.Throws<NullReferenceException>(() => res.GetSprite("role"));

        Data.GameData.StopAudio = true;
        Assert.Equal(1, PlayerPrefs.GetInt("StopAudio", 0));
        Assert.True(Data.GameData.StopAudio);
    }
}
