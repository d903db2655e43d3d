using UnityEngine;

namespace game
{
    /// <summary>
    /// Walker that goes to a CUniversalObject, works there and carries a bag of goods.
    /// </summary>
    public class CWorker : People
    {
        internal CUniversalObject target;
        public ResourceList bag = new ResourceList();

        public bool is_bag
        {
            get { return bag.Count > 0; }
        }

        public CUniversalObject getTarget()
        {
            return target;
        }

        public void addTarget(CUniversalObject _target)
        {
            target = _target;
            moveTo(target.placePos);
        }

        protected override void Arrived()
        {
            if (target && nextRoadPoint == target.placePos)
                target.startWorking(this);
        }

        /// <summary>
        /// Drops the target, whose object lets the worker go home; with none it just goes home.
        /// </summary>
        public void ScareMe(CUniversalObject scary_object)
        {
            if (target)
                target.finishWorking(this);
            else
                goHome();
        }

        public bool bagContainsKey(Sprite resource)
        {
            return bag.ContainsKey(resource);
        }

        public int getBagProductCount(Sprite resource)
        {
            int count;
            bag.TryGetValue(resource, out count);
            return count;
        }

        public void resetBag()
        {
            bag.Clear();
        }

        public AnimatorStateInfo getCurrentStateInfo()
        {
            return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        }

        /// <summary>
        /// Halts in a dangerous zone; People's problemIsSolved walks it on.
        /// </summary>
        protected override void problemOnRoad(CUniversalObject problem)
        {
            pauseMove(true);
        }
    }
}
