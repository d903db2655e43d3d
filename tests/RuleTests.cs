/*
 * Checks the rules that walking and jobs rely on: paths over the road's links, nearest points and
 * danger indexes, flat collider zones and the filtering of hidden workers, and how a worker takes
 * a target and fills its bag. Each test builds its scene with Scene.Road, so the points sit one
 * unit apart at y = 1.
 */
using System.Linq;
using UnityEngine;
using game;
using Xunit;
using static Scene;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void RoadPathsAndDanger()
    {
        Point[] road = Road(4);
        CWaypoins waypoins = CWaypoins.Instance;
        Point island = Make<Point>("island", new Vector3(9f, 9f, 0f), waypoins.transform);

        // A path from a point to itself holds only that point; with no link to the island, the
        // path there is empty.
        Assert.Equal(new[] { road[1] }, waypoins.getPath(road[1], road[1]));
        Assert.Empty(waypoins.getPath(road[0], island));
        // Paths run from the start to the end and include both ends.
        Assert.Equal(new[] { road[3], road[2], road[1] }, waypoins.getPath(road[3], road[1]));
        // The added one-way link from 0 to 3 gives a two-point path in place of the four-point
        // walk along the road.
        road[0].childs.Add(road[3]);
        Assert.Equal(new[] { road[0], road[3] }, waypoins.getPath(road[0], road[3]));
        // Each call returns a new list, so a caller may change its path without affecting other
        // callers.
        Assert.NotSame(waypoins.getPath(road[0], road[3]), waypoins.getPath(road[0], road[3]));

        // (2.2, 1.3) lies about 0.36 from road[2] at (2, 1) and farther from every other point; a
        // path from a position starts at that nearest point.
        Assert.Same(road[2], waypoins.getNearPoint(new Vector3(2.2f, 1.3f, 0f)));
        Assert.Equal(new[] { road[2], road[1] }, waypoins.getPath(new Vector3(2.2f, 1.3f, 0f), road[1]));

        Assert.Equal(-1, waypoins.isRoadDangerIndex(road.ToList()));
        road[2].isDanger = true;
        road[3].isDanger = true;
        // The index is that of the first dangerous point, 2 here; -1 means none is dangerous.
        Assert.Equal(2, waypoins.isRoadDangerIndex(road.ToList()));
    }

    [Fact]
    public void ZonesAreFlatAndHiddenWorkersCanBeLeftOut()
    {
        Point[] road = Road(3);
        CWorker near = Walker<CWorker>(road[0]);
        Walker<CWorker>(road[2]);
        CUniversalObject building = Building(road[0], 1f);
        Play(0.25f);
        // The walker's z is its drawing depth, far outside the zone's flat z.
        Bounds zone = building.GetComponent<Collider2D>().bounds;
        Assert.True(near.transform.position.z > 1f);

        // A side of 1 gives a zone of x = -0.5..0.5 and y = 0.5..1.5 with no depth. near counts as
        // inside only because z is ignored, while road[2] at x = 2 lies outside.
        Assert.True(building.pointInObjectColliderZone(near.transform.position));
        Assert.False(building.pointInObjectColliderZone(road[2].position));
        // Passing true leaves hidden workers out, and false keeps them.
        Assert.Equal(new[] { near }, CUnitController.Instance.getWorkersInZone(zone, true));
        near.setVisible(false);
        Assert.Empty(CUnitController.Instance.getWorkersInZone(zone, true));
        Assert.Equal(new[] { near }, CUnitController.Instance.getWorkersInZone(zone, false));
    }

    [Fact]
    public void WorkerTargetAndBag()
    {
        Point[] road = Road(2);
        CWorker worker = Walker<CWorker>(road[0]);
        CUniversalObject first = Building(road[1], 1f);
        CUniversalObject second = Building(road[1], 1f);
        Play(0.25f);

        // Clicking the first building assigns the only worker, so the second click finds none
        // free: the marker states are 1 and 0.
        first.OnMouseUp();
        second.OnMouseUp();
        Assert.Same(first, worker.getTarget());
        Assert.Equal(new[] { 1, 0 }, new[] { first.getVMarkerState(), second.getVMarkerState() });
        Play(2f);
        // On arrival the worker becomes first's first worker, and the marker goes back to 0.
        Assert.Same(worker, first.getFirstWorker());
        Assert.Equal(0, first.getVMarkerState());

        // ScareMe(null) clears the link on both sides and sends the worker home within 2 s.
        worker.ScareMe(null);
        Assert.Null(worker.getTarget());
        Assert.Null(first.getFirstWorker());
        Play(2f);
        Assert.True(worker.isInHome());

        Sprite wood = new Sprite { name = "wood" };
        Assert.False(worker.is_bag);
        Assert.Equal(0, worker.getBagProductCount(wood));
        // Adds of the same sprite sum, so 2 + 3 gives a count of 5.
        worker.bag.Add(wood, 2);
        worker.bag.Add(wood, 3);
        Assert.True(worker.bagContainsKey(wood));
        Assert.Equal(5, worker.getBagProductCount(wood));
        worker.resetBag();
        Assert.False(worker.is_bag);
    }
}
