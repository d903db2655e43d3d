/*
 * Runs a building that processes one resource while a worker occupies its CUniversalObject. Each
 * frame Update hides that worker, sends workers returning with a bag of the resource to
 * helper_object, plays the work animations once and starts workUpdate when products are queued.
 * addProductToQueue takes the helper worker's bag count into the queue, and workUpdate spends
 * work_timer seconds per item before adding count times inc_ratio of the resource to the level.
 * buttonPress either passes a click to the object when it is empty or releases the worker and
 * stops all work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{

    public class YankeeBuilding : MonoBehaviour
    {
        public Sprite resource;
        public CUniversalObject helper_object;
        public float work_timer = 4f;
        public float inc_ratio = 1.5f;

        bool animation_active = false;
        float current_timer = 0f;

        public List<Animator> work_animations;
        public Image button_image;
        public Image button_marker;

        CWorker worker;
        CUniversalObject uni_object;
        Queue<int> products;

        Slider timing_slider;

        bool coroutine_worked = false;
        // Use this for initialization
        void Start()
        {
            uni_object = gameObject.GetComponent<CUniversalObject>();
            if (!uni_object)
            {
                // Every other method uses uni_object, so without it the component removes itself.
                Destroy(this);
                return;
            }

            products = new Queue<int>();
            timing_slider = transform.Find("queue_timing").GetComponent<Slider>();
            timing_slider.gameObject.SetActive(false);
        }

        public void buttonPress()
        {
            if (worker == null)
            {
                // When empty, the click is forwarded to OnMouseUp only while the marker state is
                // not positive; if the click makes it positive, the button marker is shown.
                if (uni_object.getVMarkerState() > 0)
                    return;

                uni_object.OnMouseUp();
                if (uni_object.getVMarkerState() > 0)
                    button_marker.enabled = true;
            }
            else {
                worker.setVisible(true);
                uni_object.finishWorking(worker);
                worker = null;
                // Halts workUpdate mid-item; current_timer is not reset here, so the next run
                // continues from the time already spent.
                StopAllCoroutines();
                coroutine_worked = false;
               

                animation_active = false;
                foreach (Animator anim in work_animations)
                {
                    anim.Play("stop");
                }
                button_image.color = CommonIncludes.ConvertColor(160, 160, 160, 255);
               
            }
        }

        // Update is called once per frame
        void Update()
        {
            // worker is read again each frame, which buttonPress relies on to know whether the
            // building is occupied.
            worker = uni_object.getFirstWorker();
            if (worker)
            {
                // While config.current_stage is 1 the rest of this frame's work is skipped.
                if (uni_object.config.current_stage == 1)
                    return;

                if(worker.isVisible())
                    worker.setVisible(false);

                foreach (CWorker w in CUnitController.Instance.getWorkers())
                {
                    if (w.getCurrentStateInfo().IsName("GoBackWithBag") && w.is_bag && w.bagContainsKey(resource) && w.getTarget() != helper_object)
                    {
                        // Only workers going back with a bag holding this resource, and not
                        // already aimed at helper_object, get it added as a target.
                        w.addTarget(helper_object);
                    }
                }



                // coroutine_worked keeps a second workUpdate from starting while one runs.
                if (products.Count > 0 && !coroutine_worked)
                {
                    StartCoroutine(workUpdate());
                }

                // animation_active makes the animation and button colour change happen once per
                // occupation; buttonPress clears it.
                if (!animation_active)
                {
                    button_marker.enabled = false;
                    button_image.color = CommonIncludes.ConvertColor(255, 255, 255, 255);
                    animation_active = true;
                    foreach (Animator anim in work_animations)
                    {
                        anim.Play("active");
                    }
                    
                }

            }
        }

        public void addProductToQueue()
        {
            CWorker helper_worker = helper_object.getFirstWorker();
            if (helper_worker)
            {
                int product = helper_worker.getBagProductCount(resource);
                // Zero counts are not queued, but the helper's bag is reset either way.
                if (product > 0)
                {
                    products.Enqueue(product);
                }

                helper_worker.resetBag();
            }

        }

        IEnumerator workUpdate()
        {
            coroutine_worked = true;
            timing_slider.gameObject.SetActive(true);
            while (products.Count > 0)
            {
                while (current_timer < work_timer)
                {
                    current_timer += Time.deltaTime;
                    timing_slider.value = Mathf.Lerp(0f, 1f, (current_timer / work_timer));
                    yield return new WaitForEndOfFrame();
                }

                float _product = products.Dequeue();
                current_timer = 0f;
                ResourceList income_res = new ResourceList();
                // The count is multiplied and truncated: 4 items at 1.5 give 6, 3 items give 4.
                income_res.Add(resource, (int)(_product * inc_ratio));
                CLevelController.Instance.AddResource(income_res);
                CLevelController.Instance.showIncomeText(resource, (int)(_product * inc_ratio), transform.position, true);
            }





            timing_slider.gameObject.SetActive(false);
            coroutine_worked = false;
        }

    }

}
