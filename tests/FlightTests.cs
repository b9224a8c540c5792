/*
 * Flies the three UI flyer components over 200 units and samples them at 0.5 s and after landing.
 * Flyer builds each one on a GameObject with a RectTransform and sets its private speed to 200
 * through LevelScene.Set, and the 0.5 s samples are expected at the midpoint.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FlightTests
{
    public FlightTests()
    {
        Engine.Reset();
    }

    private static T Flyer<T>() where T : MonoBehaviour
    {
        T flyer = null;
        Engine.LoadScene(() =>
        {
            var go = new GameObject(typeof(T).Name);
            // Added before the flyer, as the tests cast its transform to RectTransform.
            go.AddComponent<RectTransform>();
            flyer = go.AddComponent<T>();
            LevelScene.Set(flyer, "speed", 200f);
        });
        return flyer;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Points along the arc get a 0.01 tolerance; landings are compared exactly with
        // Assert.Equal.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void SlotTempGemArcsUpAndResizesThenLandsOnTarget()
    {
        var gem = Flyer<SlotTempGem>();
        var rect = (RectTransform)gem.transform;

        // The straight midpoint would be (100, 0), so the expected (100, 50) means the arc rises
        // 50 halfway, and the size is halfway from 100 to 50, at 75.
        var flight = gem.StartCoroutine(gem.DoFly(Vector2.zero, new Vector2(200f, 0f), new Vector2(100f, 100f), new Vector2(50f, 50f)));
        Engine.Run(0.5f);

        AssertNear(new Vector3(100f, 50f), gem.transform.position);
        AssertNear(new Vector2(75f, 75f), rect.sizeDelta);
        Engine.Run(2f);
        Assert.True(flight.Done);
        Assert.Equal(new Vector3(200f, 0f), gem.transform.position);
    }

    [Fact]
    public void SlotTempStarArcsUpAndLandsOnTargetButSkipsEqualEnds()
    {
        var star = Flyer<SlotTempStar>();

        // Equal start and end finish at once.
        Assert.True(star.StartCoroutine(star.DoFly(Vector2.zero, Vector2.zero)).Done);
        var flight = star.StartCoroutine(star.DoFly(Vector2.zero, new Vector2(200f, 0f)));
        Engine.Run(0.5f);

        AssertNear(new Vector3(100f, 50f), star.transform.position);
        Engine.Run(2f);
        Assert.True(flight.Done);
        Assert.Equal(new Vector3(200f, 0f), star.transform.position);
    }

    [Theory]
    [InlineData(0f, 200f)]
    [InlineData(200f, 0f)]
    public void FlyingChestElementBulgesUpAndFollowsAMovingTarget(float fromX, float toX)
    {
        var chest = Flyer<FlyingChestElement>();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(toX, 0f);

        var flight = chest.StartCoroutine(chest.DoFly(new Vector2(fromX, 0f), target, new Vector2(100f, 100f), new Vector2(50f, 50f)));
        Engine.Run(0.5f);

        AssertNear(new Vector3(100f, 50f), chest.transform.position);
        AssertNear(new Vector2(75f, 75f), ((RectTransform)chest.transform).sizeDelta);
        // The target moves after the midpoint, and the landing must be exactly on its new place;
        // both directions give the same midpoint, so the bulge is upward either way.
        target.position = new Vector3(toX, 40f);
        Engine.Run(2f);
        Assert.True(flight.Done);
        Assert.Equal(new Vector3(toX, 40f), chest.transform.position);
    }
}
