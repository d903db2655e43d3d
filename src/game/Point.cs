using UnityEngine;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// Waypoint of the road; childs are the points one step away.
    /// </summary>
    public class Point : MonoBehaviour
    {
        public string property = "";
        public bool isDanger = false;
        public List<Point> childs = new List<Point>();

        public Vector3 position
        {
            get { return transform.position; }
        }
    }
}
