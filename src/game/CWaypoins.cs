using UnityEngine;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// The road: every Point below this object, linked by their childs.
    /// </summary>
    public class CWaypoins : MonoBehaviour
    {
        public static CWaypoins Instance;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Nearest point by x and y; z is only drawing depth.
        /// </summary>
        public Point getNearPoint(Vector3 position)
        {
            Point near = null;
            float near_distance = float.MaxValue;
            foreach (Point point in GetComponentsInChildren<Point>())
            {
                Vector3 delta = point.position - position;
                delta.z = 0;
                if (delta.sqrMagnitude < near_distance)
                {
                    near = point;
                    near_distance = delta.sqrMagnitude;
                }
            }
            return near;
        }

        /// <summary>
        /// The walk with the fewest steps along childs, both ends included; empty when to cannot be
        /// reached. A new list each call, as callers cut it.
        /// </summary>
        public List<Point> getPath(Point from, Point to)
        {
            Dictionary<Point, Point> came_from = new Dictionary<Point, Point>();
            came_from[from] = null;
            Queue<Point> open = new Queue<Point>();
            open.Enqueue(from);

            while (open.Count > 0)
            {
                Point point = open.Dequeue();
                if (point == to)
                {
                    List<Point> path = new List<Point>();
                    for (; point != null; point = came_from[point])
                        path.Insert(0, point);
                    return path;
                }

                foreach (Point child in point.childs)
                {
                    if (came_from.ContainsKey(child)) continue;
                    came_from[child] = point;
                    open.Enqueue(child);
                }
            }

            return new List<Point>();
        }

        public List<Point> getPath(Vector3 from, Point to)
        {
            return getPath(getNearPoint(from), to);
        }

        /// <summary>
        /// Index of the first dangerous point, -1 for none.
        /// </summary>
        public int isRoadDangerIndex(List<Point> road)
        {
            return road.FindIndex(point => point.isDanger);
        }
    }
}
