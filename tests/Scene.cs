using System.Reflection;
using UnityEngine;
using game;
using Xunit;

// The scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds small scenes as the engine would load them, and plays their frames.
/// </summary>
static class Scene
{
    public static void Play(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.25f)
            StandInEngine.PlayFrame(0.25f);
    }

    /// <summary>
    /// A new scene with the level, the unit controller and a road of points at (0, y), (1, y), ...
    /// each linked to the next both ways.
    /// </summary>
    public static Point[] Road(int count, float y = 1f)
    {
        StandInEngine.ClearScene();
        Make<CLevelController>("level", new Vector3());
        Make<CUnitController>("units", new Vector3());
        Transform waypoins = Make<CWaypoins>("road", new Vector3()).transform;
        Point[] points = new Point[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Make<Point>("p" + i, new Vector3(i, y, 0f), waypoins);
            if (i == 0) continue;
            points[i].childs.Add(points[i - 1]);
            points[i - 1].childs.Add(points[i]);
        }
        return points;
    }

    public static T Make<T>(string name, Vector3 position, Transform parent = null) where T : Component, new()
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = position;
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// A walker at its home point, with its image child and an Animator, walking a unit a second.
    /// </summary>
    public static T Walker<T>(Point home) where T : People, new()
    {
        T walker = Make<T>(typeof(T).Name, home.position);
        Make<SpriteRenderer>("image", home.position, walker.transform);
        walker.gameObject.AddComponent<Animator>();
        walker.speed = 1f;
        return walker;
    }

    /// <summary>
    /// A CUniversalObject on the point, its collider a square of the given side around it.
    /// </summary>
    public static CUniversalObject Building(Point place, float side)
    {
        CUniversalObject building = Make<CUniversalObject>("building", place.position);
        building.placePos = place;
        building.gameObject.AddComponent<Collider2D>().bounds = new Bounds(place.position, new Vector3(side, side, 0f));
        return building;
    }

    public static Tower Tower(Bounds radar, bool anti_enemy)
    {
        Tower tower = Make<Tower>("tower", new Vector3());
        tower.bullet = Make<SpriteRenderer>("bullet", new Vector3()).gameObject;
        tower.radar = Make<Collider2D>("radar", radar.center).gameObject;
        tower.radar.GetComponent<Collider2D>().bounds = radar;
        SetField(tower, "anti_enemy", anti_enemy);
        return tower;
    }

    /// <summary>
    /// Sets a private serialized field, as the engine does when it loads a scene.
    /// </summary>
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
