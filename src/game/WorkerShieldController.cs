/*
 * Adds a WorkerShield to each worker from CUnitController that lacks one, redoing this whenever
 * the worker count differs from the last pass, and switches all shields on or off together.
 */
using UnityEngine;

namespace game
{
    public class WorkerShieldController : MonoBehaviour
    {
        int workers_with_shield_script;
        void Update()
        {
            // Only the count is compared, so a changed worker list of the same size triggers no
            // pass.
            if (workers_with_shield_script != CUnitController.Instance.getWorkers().Count)
            {
                addShieldScript();
            }

        }

        void addShieldScript()
        {
            int count = 0;
            foreach (CWorker w in CUnitController.Instance.getWorkers())
            {
                if (w.gameObject.GetComponent<WorkerShield>() == null)
                {
                    w.gameObject.AddComponent<WorkerShield>();
                }
                count++;
            }

            workers_with_shield_script = count;
        }

        public void enableShields(bool b)
        {
            foreach (CWorker w in CUnitController.Instance.getWorkers())
            {
                if (w.gameObject.GetComponent<WorkerShield>())
                {
                    w.gameObject.GetComponent<WorkerShield>().enableShield(b);
                }
            }
        }
    }
}
