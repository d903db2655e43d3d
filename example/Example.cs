// The start: loads one small scene from the game's classes, as the Unity engine would, and plays
// its frames through the stand-in engine, acting as the player would.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using game;

static class Example
{
    /// <summary>
    /// AddComponent runs T's Awake before Make returns, so a controller's Instance is set as soon
    /// as it is made.
    /// </summary>
    static T Make<T>(string name, float x, float y, Transform parent = null) where T : Component, new()
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, 0f);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    static T Walker<T>(string name, float x) where T : People, new()
    {
        T walker = Make<T>(name, x, 1f);
        Make<SpriteRenderer>("image", x, 1f, walker.transform);
        walker.gameObject.AddComponent<Animator>();
        walker.speed = 1f;
        return walker;
    }

    /// <summary>
    /// Ten frames of 0.1 s each per second: Play(3f) runs frames 0 to 29, and Play(0.5f) runs 5.
    /// </summary>
    static void Play(float seconds)
    {
        for (int frame = 0; frame < seconds * 10; frame++)
            StandInEngine.PlayFrame(0.1f);
    }

    static void Main()
    {
        Make<CLevelController>("level", 0f, 0f);
        Make<CUnitController>("units", 0f, 0f);
        Transform road = Make<CWaypoins>("road", 0f, 0f).transform;
        // The points stand at x 0, 1, 2, 5 and 6, all at y 1, under the road, where
        // CWaypoins.getNearPoint searches.
        Point[] points = new Point[5];
        for (int i = 0; i < points.Length; i++)
            points[i] = Make<Point>("point " + i, (i < 3) ? i : i + 2, 1f, road);
        // Links points 0–1, 1–2 and 3–4 both ways. Points 2 and 3 stay apart, so getPath from
        // point 0, 1 or 2 to point 3 or 4 returns an empty list.
        foreach (int i in new[] { 0, 1, 3 })
        {
            points[i].childs.Add(points[i + 1]);
            points[i + 1].childs.Add(points[i]);
        }

        CWorker builder = Walker<CWorker>("builder", 0f);
        CWorker carrier = Walker<CWorker>("carrier", 0f);
        CEnemy enemy = Walker<CEnemy>("enemy", 5f);
        Tower tower = Make<Tower>("tower", 5.5f, 2f);
        tower.fire_cooldown = 3f;
        tower.bullet = Make<SpriteRenderer>("bullet", 5.5f, 2f).gameObject;
        tower.radar = Make<Collider2D>("radar", 5.5f, 1f).gameObject;
        // The radar box spans x 4 to 7 and y 0 to 2. The enemy starting at (5, 1) is inside it,
        // and the workers at x 0 are not.
        tower.radar.GetComponent<Collider2D>().bounds = new Bounds(new Vector3(5.5f, 1f, 0f), new Vector3(3f, 2f, 0f));

        // Stock and bags key amounts by this Sprite reference, since Object does not override
        // Equals.
        Sprite wood = new Sprite { name = "wood" };
        CUniversalObject helper = Make<CUniversalObject>("helper", 2f, 1f);
        helper.placePos = points[2];
        CUniversalObject building = Make<CUniversalObject>("sawmill", 1f, 1f);
        building.placePos = points[1];
        YankeeBuilding sawmill = building.gameObject.AddComponent<YankeeBuilding>();
        sawmill.resource = wood;
        sawmill.helper_object = helper;
        sawmill.work_animations = new List<Animator> { Make<Animator>("saw", 1f, 1f) };
        sawmill.button_image = Make<Image>("sawmill button", 0f, 0f);
        sawmill.button_marker = Make<Image>("sawmill marker", 0f, 0f);
        sawmill.button_marker.enabled = false;
        Slider slider = Make<Slider>("queue_timing", 1f, 1.5f, building.transform);
        Make<WorkerShieldController>("shields", 0f, 0f);

        Panel menu = Make<Panel>("menu", 0f, 0f);
        Button play = Make<Button>("play", 0f, 0f, menu.transform);
        Panel options = Make<Panel>("options", 0f, 0f);
        Button sound = Make<Button>("sound", 0f, 0f, options.transform);
        // GetField returns null when Panel has no non-public instance field named Parent, and
        // SetValue then throws.
        typeof(Panel).GetField("Parent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(options, menu);
        // FindObjectsOfType skips an inactive object and its children, so the frame loop neither
        // starts nor updates options or its sound button.
        options.gameObject.SetActive(false);

        Animator animator = Make<Animator>("animator", 0f, 0f);
        StartRandomSetting random_speed = Object.Instantiate(new StartRandomSetting());
        // The initializer adds 1 and 3 to the list the new object already holds. The memberwise
        // copy made by Instantiate shares that same list.
        RandomNextAnimation random_next = Object.Instantiate(new RandomNextAnimation { probabilities = { 1f, 3f } });

        string At(People walker) => "(" + walker.transform.position.x + ", " + walker.transform.position.y + ")";
        // builder, enemy and getFirstWorker() are tested through Object's bool conversion, so a
        // destroyed enemy prints as destroyed even though the variable is not null. Unset stock
        // and animator values print 0.
        void Show(string step) => System.Console.WriteLine("== " + step + ": builder " + At(builder)
            + (builder.isVisible() ? "" : " hidden") + ", carrier " + At(carrier)
            + "; sawmill worker " + (building.getFirstWorker() ? building.getFirstWorker().name : "none")
            + ", marker " + (sawmill.button_marker.enabled ? "on" : "off")
            + ", slider " + (slider.gameObject.activeSelf ? slider.value.ToString("0.00") : "off")
            + "; stock wood " + CLevelController.Instance.resources.GetValueOrDefault(wood)
            + "; enemy " + (enemy ? "health " + enemy.health : "destroyed")
            + "; buttons play " + (play.interactable ? "on" : "off") + ", sound " + (sound.interactable ? "on" : "off")
            + "; animator speed " + animator.GetFloat("speed").ToString("0.00") + ", transitionIndex " + animator.GetInteger("transitionIndex"));

        // The first frame calls Start once on each enabled behaviour of an active object, then
        // calls Update on all of them.
        Play(1f);
        Show("loaded");
        sawmill.buttonPress();
        Show("sawmill button pressed");
        Play(3f);
        Show("builder at the sawmill");
        // ResourceList.Add adds 10 to any wood already in the bag. Animator.Play then sets the
        // state name at once, so IsName("GoBackWithBag") holds from the next read.
        carrier.bag.Add(wood, 10);
        carrier.GetComponent<Animator>().Play("GoBackWithBag");
        Play(4f);
        Show("carrier back with 10 wood, sent to the helper");
        sawmill.addProductToQueue();
        Play(2f);
        Show("goods queued");
        Play(3f);
        Show("goods worked");
        options.Open();
        Play(0.5f);
        Show("options opened");
        Panel.CloseCurentPanel();
        Show("escape pressed");
        random_speed.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        random_next.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Show("animator state entered");
        random_speed.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Show("animator state updated");
        sawmill.buttonPress();
        Play(3f);
        Show("sawmill button pressed again");
    }
}
