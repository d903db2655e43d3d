using UnityEngine;
using System.Collections.Generic;

namespace game
{
    [System.Serializable]
    public class UniversalObjectConfig
    {
        public int current_stage;
    }

    /// <summary>
    /// A building or other thing on the map that workers go to and work at.
    /// </summary>
    public class CUniversalObject : MonoBehaviour
    {
        public Point placePos;
        public UniversalObjectConfig config = new UniversalObjectConfig();

        // 1 while a worker is on its way here.
        int v_marker_state = 0;
        List<CWorker> workers = new List<CWorker>();

        /// <summary>
        /// Inside the collider's bounds by x and y; z is only drawing depth.
        /// </summary>
        public bool pointInObjectColliderZone(Vector3 point)
        {
            Bounds zone = GetComponent<Collider2D>().bounds;
            return zone.Contains(new Vector3(point.x, point.y, zone.center.z));
        }

        public int getVMarkerState()
        {
            return v_marker_state;
        }

        /// <summary>
        /// A click sends the first worker with no target here.
        /// </summary>
        public void OnMouseUp()
        {
            foreach (CWorker w in CUnitController.Instance.getWorkers())
            {
                if (w.getTarget() == null)
                {
                    w.addTarget(this);
                    v_marker_state = 1;
                    return;
                }
            }
        }

        public CWorker getFirstWorker()
        {
            return (workers.Count > 0) ? workers[0] : null;
        }

        public void startWorking(CWorker worker)
        {
            workers.Add(worker);
            v_marker_state = 0;
        }

        public void finishWorking(CWorker worker)
        {
            workers.Remove(worker);
            v_marker_state = 0;
            worker.target = null;
            worker.goHome();
        }
    }
}
