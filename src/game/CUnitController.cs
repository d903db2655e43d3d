using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class CUnitController : MonoBehaviour
    {
        public static CUnitController Instance;

        void Awake()
        {
            Instance = this;
        }

        public List<CWorker> getWorkers()
        {
            return new List<CWorker>(FindObjectsOfType<CWorker>());
        }

        /// <summary>
        /// Workers inside the zone by x and y; with onlyVisible, hidden workers are left out.
        /// </summary>
        public List<CWorker> getWorkersInZone(Bounds zone, bool onlyVisible)
        {
            return getWorkers().FindAll(w => zone.Contains(new Vector3(w.transform.position.x, w.transform.position.y, zone.center.z)) && (!onlyVisible || w.isVisible()));
        }
    }
}
