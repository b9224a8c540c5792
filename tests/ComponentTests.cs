/*
 * Checks single components apart from any level: each test builds the few GameObjects it needs,
 * often inside Engine.LoadScene, sets private fields with LevelScene.Set, advances simulated time
 * with Engine.Step or Engine.Run and inspects the result. The constructor calls Engine.Reset
 * before every test.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ComponentTests
{
    /// <summary>
    /// An empty MonoBehaviour that only hosts the coroutine in the CoroutineWithData test.
    /// </summary>
    private class Owner : MonoBehaviour
    {
    }

    public ComponentTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void EffectSpikeTintsItselfAndFirstChildWithRandomColourBetweenTheTwo()
    {
        ParticleSystem[] systems = null;
        Engine.LoadScene(() =>
        {
            var spike = new GameObject("Spike");
            var child = new GameObject("Child");
            child.transform.SetParent(spike.transform);
            systems = new[] { spike.AddComponent<ParticleSystem>(), child.AddComponent<ParticleSystem>() };
            var effect = spike.AddComponent<EffectSpike>();
            LevelScene.Set(effect, "effectColor1", Color.red);
            LevelScene.Set(effect, "effectColor2", Color.blue);
        });

        foreach (var system in systems)
        {
            var startColor = system.main.startColor;
            Assert.Equal(ParticleSystemGradientMode.RandomColor, startColor.mode);
            Assert.Equal(Color.red, startColor.gradient.Evaluate(0f));
            // Red (1, 0, 0, 1) and blue (0, 0, 1, 1) halfway give (0.5, 0, 0.5, 1), so both the
            // effect's own system and its first child's must blend linearly between the two
            // colours.
            Assert.Equal(new Color(0.5f, 0f, 0.5f, 1f), startColor.gradient.Evaluate(0.5f));
            Assert.Equal(Color.blue, startColor.gradient.Evaluate(1f));
        }
    }

    [Fact]
    public void CameraRepeaterCopiesTheTargetCameraEveryFrame()
    {
        Camera target = null, copy = null;
        Engine.LoadScene(() =>
        {
            target = new GameObject("Main").AddComponent<Camera>();
            var go = new GameObject("Repeater");
            copy = go.AddComponent<Camera>();
            LevelScene.Set(go.AddComponent<CameraRepeater>(), "targetCamera", target);
        });
        // Changed after the scene loads, so a match can only come from copying each frame; two
        // positions check that every step picks up the latest one.
        target.orthographicSize = 7f;
        target.orthographic = false;
        target.transform.rotation = Quaternion.Euler(0f, 0f, 30f);

        foreach (var position in new[] { new Vector3(3f, 4f, -10f), new Vector3(-1f, 2f, -10f) })
        {
            target.transform.position = position;
            Engine.Step(0.05f);
            Assert.Equal(position, copy.transform.position);
            Assert.Equal(7f, copy.orthographicSize);
            Assert.False(copy.orthographic);
            Assert.Equal(target.transform.rotation, copy.transform.rotation);
        }
    }

    [Fact]
    public void NoPathWorkerGrowsMarkersToFullSizeThenShrinksThemAway()
    {
        var controller = new GameObject("NoPath").AddComponent<NoPathController>();
        var path = Enumerable.Range(0, 2).Select(i => new GameObject("Marker" + i)).ToList();
        path.ForEach(m => m.transform.localScale = Vector3.one * 0.8f);

        // An empty marker list finishes the coroutine at once.
        Assert.True(controller.StartCoroutine(controller.NoPathWorker(new List<GameObject>(), 1f, 1f)).Done);
        var worker = controller.StartCoroutine(controller.NoPathWorker(path, 1f, 2f));
        var sizes = new List<float>();
        // At most 100 steps of 0.05 s, so a coroutine that never ends fails the test instead of
        // hanging it.
        while (!worker.Done && sizes.Count < 100)
        {
            Engine.Step(0.05f);
            Assert.Equal(path[0].transform.localScale, path[1].transform.localScale);
            sizes.Add(path[0].transform.localScale.x);
        }

        // Markers start at 0.8: the scale must rise without dipping to a peak between 1 and 1.06,
        // then fall without rising until it is 0 or below.
        int peak = sizes.IndexOf(sizes.Max());
        Assert.InRange(sizes[peak], 1f, 1.06f);
        Assert.Equal(sizes.Take(peak + 1).OrderBy(s => s), sizes.Take(peak + 1));
        Assert.Equal(sizes.Skip(peak).OrderByDescending(s => s), sizes.Skip(peak));
        Assert.True(worker.Done);
        Assert.True(sizes.Last() <= 0f);
    }

    [Fact]
    public void DestroyPathDestroysMarkersAfterTheDelayAndClearsTheList()
    {
        var controller = new GameObject("NoPath").AddComponent<NoPathController>();
        var markers = new[] { new GameObject("A"), new GameObject("B") };
        var path = markers.ToList();

        // With a 1-second delay both markers still exist at 0.9 s, and by 1.1 s they are destroyed
        // and the same list is emptied.
        controller.StartCoroutine(controller.DestroyPath(path, 1f));
        Engine.Run(0.9f);
        Assert.True(markers.All(m => m));
        Assert.Equal(2, path.Count);
        Engine.Run(0.2f);

        Assert.True(markers.All(m => !m));
        Assert.Empty(path);
    }

    private static IEnumerator Produce()
    {
        yield return "first";
        yield return new WaitForSeconds(1f);
        yield return 42;
    }

    [Fact]
    public void CoroutineWithDataKeepsTheLastYieldedValue()
    {
        var owner = new GameObject("Owner").AddComponent<Owner>();

        var data = new CoroutineWithData(owner, Produce());
        Assert.Equal("first", data.result);
        Engine.Step(0.05f);
        Assert.IsType<WaitForSeconds>(data.result);
        Engine.Run(0.5f);
        Assert.IsType<WaitForSeconds>(data.result);
        Engine.Run(1f);

        Assert.Equal(42, data.result);
        Assert.True(data.coroutine.Done);
    }
}
