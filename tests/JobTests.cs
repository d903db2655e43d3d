/*
 * Drives game scripts through whole jobs in small scenes built by Scene: animator state
 * behaviours, the menu panel stack, walkers on roads, towers, shields and a resource building.
 * Most tests build a fresh scene and then advance time with Play in frames of 0.25 s, asserting on
 * positions, flags and counts. Every expected position follows from the walkers' speed of one unit
 * a second and the road's spacing of one unit. The menu tests clear the scene themselves because
 * they build no road. The panel flag isIgnorEsc is static, so a test that sets it resets it before
 * ending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using game;
using Xunit;
using static Scene;

/// <summary>
/// One test a job, through the scripts as a scene joins them.
/// </summary>
public class JobTests
{
    [Fact]
    public void AnimationSpeedIsDrawnOncePerInstance()
    {
        Animator animator = Make<Animator>("animator", new Vector3());
        // Object.Instantiate gives the test its own copy, so the drawn speed belongs to that copy;
        // Assert.InRange treats 2 to 3 as inclusive.
        StartRandomSetting setting = Object.Instantiate(new StartRandomSetting { minSpeed = 2f, maxSpeed = 3f });

        setting.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        float speed = animator.GetFloat("speed");
        Assert.InRange(speed, 2f, 3f);
        // Zeroing the parameter before entering again shows the copy reapplies its first draw
        // instead of drawing anew, since a second random value in 2..3 would almost never equal
        // the first.
        animator.SetFloat("speed", 0f);
        setting.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.Equal(speed, animator.GetFloat("speed"));

        setting.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        Assert.Equal(1, animator.GetInteger("transitionIndex"));
    }

    [Fact]
    public void NextAnimationIsDrawnByWeight()
    {
        Animator animator = Make<Animator>("animator", new Vector3());
        // All weight sits on position 1 of the list, and the expected transitionIndex is 2, one
        // more than that position.
        Object.Instantiate(new RandomNextAnimation { probabilities = { 0f, 1f, 0f } }).OnStateEnter(animator, default, 0);
        Assert.Equal(2, animator.GetInteger("transitionIndex"));

        // The marker value 7 shows that an empty probabilities list leaves transitionIndex as it
        // was.
        animator.SetInteger("transitionIndex", 7);
        Object.Instantiate(new RandomNextAnimation()).OnStateEnter(animator, default, 0);
        Assert.Equal(7, animator.GetInteger("transitionIndex"));
    }

    /// <summary>
    /// Builds a panel with one child Button and links it to its parent through the private Parent
    /// field. Only a panel with no parent starts active.
    /// </summary>
    static Panel Menu(string name, Panel parent)
    {
        Panel panel = Make<Panel>(name, new Vector3());
        Make<Button>(name + " button", new Vector3(), panel.transform);
        SetField(panel, "Parent", parent);
        panel.gameObject.SetActive(parent == null);
        return panel;
    }

    /// <summary>
    /// Reads the first Button under the panel; the tests treat its interactable flag as whether
    /// that panel accepts input.
    /// </summary>
    static bool ButtonOn(Panel panel)
    {
        return panel.GetComponentsInChildren<Button>()[0].interactable;
    }

    [Fact]
    public void MenusOpenOverTheCurrentPanelAndEscapeClosesOneLevel()
    {
        StandInEngine.ClearScene();
        Panel top = Menu("top", null);
        Panel options = Menu("options", top);
        Panel sound = Menu("sound", options);
        Play(0.25f);
        options.Open();
        Play(0.25f);
        sound.Open();
        Play(0.25f);
        Assert.True(sound.isCurent);
        Assert.False(options.isCurent);
        // Only the current panel keeps its button interactable; panels below an open one are
        // locked.
        Assert.Equal(new[] { false, false, true }, new[] { ButtonOn(top), ButtonOn(options), ButtonOn(sound) });

        // One close removes a single level: sound is hidden, and options becomes current again
        // with its button unlocked.
        Panel.CloseCurentPanel();
        Assert.False(sound.gameObject.activeSelf);
        Assert.True(options.isCurent);
        Assert.Equal(new[] { false, true, false }, new[] { ButtonOn(top), ButtonOn(options), ButtonOn(sound) });

        // While isIgnorEsc is set, a close is expected to change nothing; the flag is static, so
        // it is cleared at once for later tests.
        Panel.isIgnorEsc = true;
        Panel.CloseCurentPanel();
        Panel.isIgnorEsc = false;
        Assert.True(options.isCurent);
    }

    [Fact]
    public void ClosingToTheTopPanelLeavesTheTopOpen()
    {
        StandInEngine.ClearScene();
        Panel top = Menu("top", null);
        Panel options = Menu("options", top);
        Play(0.25f);
        options.Open();
        Play(0.25f);

        // Closing from options returns to top and unlocks its button.
        Panel.CloseCurentPanel();
        Assert.False(options.gameObject.activeSelf);
        Assert.True(top.isCurent);
        Assert.True(ButtonOn(top));
        // A close at the root level keeps the root panel shown, so repeated closes stop there.
        Panel.CloseCurentPanel();
        Assert.True(top.gameObject.activeSelf);
    }

    static void AssertAt(People walker, float x)
    {
        // Compares x to three decimal places, so small float drift from frame-by-frame movement
        // does not fail the check.
        Assert.Equal(x, walker.transform.position.x, 3);
    }

    [Fact]
    public void WalkersFollowTheRoad()
    {
        // Road(4) puts points one unit apart at x = 0..3, so a walk of n units takes n seconds.
        Point[] road = Road(4);
        CWorker worker = Walker<CWorker>(road[0]);
        Play(0.25f);
        worker.moveTo(road[2]);
        // Two units at one unit a second take 2 s, which leaves 1 s of margin to arrive at x = 2.
        Play(3f);
        AssertAt(worker, 2f);
        Assert.False(worker.isInHome());

        worker.goHome();
        // After 1 s of walking home from x = 2 the worker is near x = 1; while it is paused, the
        // next 2 s must not move it.
        Play(1f);
        worker.pauseMove(true);
        float paused_at = worker.transform.position.x;
        Play(2f);
        AssertAt(worker, paused_at);
        worker.pauseMove(false);
        Play(3f);
        Assert.True(worker.isInHome());

        // With road[2] dangerous, moveMaxTo road[3] is expected to stop at road[1], x = 1, the
        // last point before the danger; the flag is cleared again for the next walk.
        road[2].isDanger = true;
        worker.moveMaxTo(road[3]);
        Play(3f);
        AssertAt(worker, 1f);
        road[2].isDanger = false;

        // The walk starts from road[1]. ForceStop holds the worker in place as pauseMove does, and
        // once released the worker finishes at x = 3.
        worker.moveFromTo(road[1], road[3]);
        Play(1f);
        worker.ForceStop(true);
        float stopped_at = worker.transform.position.x;
        Play(2f);
        AssertAt(worker, stopped_at);
        worker.ForceStop(false);
        Play(3f);
        AssertAt(worker, 3f);

        // With no road to the point, moveMaxTo stops the walk where it is.
        Point island = Make<Point>("island", new Vector3(9f, 9f, 0f), CWaypoins.Instance.transform);
        // From x = 3 the walk back covers 0.75 units, leaving the worker near x = 2.25 when the
        // unreachable target cuts it off.
        worker.moveTo(road[0]);
        Play(0.75f);
        worker.moveMaxTo(island);
        float cut_at = worker.transform.position.x;
        Play(1f);
        AssertAt(worker, cut_at);
        Assert.True(worker.isArrived);
    }

    [Fact]
    public void WalkerArrivesOnARoadAtHeightZero()
    {
        // Every point here sits at y = 0, and arrival is expected to work there as on the other
        // roads.
        Point[] road = Road(2, 0f);
        CWorker worker = Walker<CWorker>(road[0]);
        Play(0.25f);
        worker.moveTo(road[1]);
        Play(2f);
        Assert.True(worker.isArrived);
        AssertAt(worker, 1f);
    }

    [Fact]
    public void WorkerHaltsInADangerZoneUntilThePointIsSafe()
    {
        Point[] road = Road(4);
        CWorker worker = Walker<CWorker>(road[0]);
        // A side of 1.5 makes the building's zone span x = 1.25 to 2.75 around road[2], so the
        // expected halt lies between the zone's edge and the dangerous point.
        Building(road[2], 1.5f);
        road[2].isDanger = true;
        Play(0.25f);
        worker.moveTo(road[3]);
        Play(3f);
        float halted_at = worker.transform.position.x;
        Assert.InRange(halted_at, 1.25f, 2f);
        // Two more seconds without movement show the halt holds while the point stays dangerous.
        Play(2f);
        AssertAt(worker, halted_at);

        // Once the point is safe, the walk resumes from the halt and reaches x = 3 within 3 s.
        road[2].isDanger = false;
        Play(3f);
        AssertAt(worker, 3f);
    }

    [Fact]
    public void WalkerFollowsAnother()
    {
        Point[] road = Road(4);
        // The leader starts one unit ahead at x = 1, so after 1 s the follower is still behind it.
        CWorker leader = Walker<CWorker>(road[1]);
        CWorker follower = Walker<CWorker>(road[0]);
        Play(0.25f);
        leader.moveTo(road[3]);
        follower.FollowTo(leader);
        Play(1f);
        Assert.True(follower.transform.position.x < leader.transform.position.x);
        // 5 s covers the leader's remaining units and the follower's three, so both end at x = 3.
        Play(5f);
        AssertAt(leader, 3f);
        AssertAt(follower, 3f);

        // A leader on a road that cannot be reached: the follower stays where it is.
        Point[] island = { Make<Point>("i0", new Vector3(9f, 9f, 0f), CWaypoins.Instance.transform), Make<Point>("i1", new Vector3(10f, 9f, 0f), CWaypoins.Instance.transform) };
        // The island points are linked one way only, which is enough for far to walk from i0 to
        // i1; nothing joins them to the road.
        island[0].childs.Add(island[1]);
        CWorker far = Walker<CWorker>(island[0]);
        Play(0.25f);
        far.moveTo(island[1]);
        follower.FollowTo(far);
        Play(0.5f);
        // Within 0.5 s the follower is expected to give up the chase and count as arrived, still
        // at x = 3.
        Assert.True(follower.isArrived);
        AssertAt(follower, 3f);
    }

    [Fact]
    public void EnemyWandersOverSafePoints()
    {
        // With road[2] dangerous, the enemy can wander only between road[0] and road[1].
        Point[] road = Road(3);
        road[2].isDanger = true;
        CEnemy enemy = Walker<CEnemy>(road[0]);
        List<float> xs = new List<float>();
        // 40 frames of 0.25 s sample 10 s of wandering.
        for (int i = 0; i < 40; i++)
        {
            Play(0.25f);
            xs.Add(enemy.transform.position.x);
        }
        // A maximum between 0.75 and 1 means the enemy reached road[1] but never headed toward
        // road[2]. The minimum taken after that first reach shows it came back to within 0.25 of
        // road[0].
        Assert.InRange(xs.Max(), 0.75f, 1f);
        Assert.InRange(xs.SkipWhile(x => x < 0.75f).Min(), 0f, 0.25f);

        // An explicit moveTo replaces the wandering, and after 3 s the enemy is expected to be
        // arrived at x = 0.
        enemy.moveTo(road[0]);
        Play(3f);
        Assert.True(enemy.isArrived);
        AssertAt(enemy, 0f);

        // Every neighbour dangerous: the wandering ends on the point.
        road = Road(2);
        road[1].isDanger = true;
        CEnemy stuck = Walker<CEnemy>(road[0]);
        Play(0.5f);
        Assert.True(stuck.isArrived);
        AssertAt(stuck, 0f);
    }

    [Fact]
    public void WalkerHidesWithItsEffects()
    {
        Point[] road = Road(2);
        CWorker worker = Walker<CWorker>(road[0]);
        // Both particle systems are children of the walker; the test expects hiding the walker to
        // stop fast_particle.
        ParticleSystem fast = Make<ParticleSystem>("fast_particle", road[0].position, worker.transform);
        ParticleSystem smoke = Make<ParticleSystem>("smoke", road[0].position, worker.transform);
        smoke.Play();
        Play(0.25f);

        worker.setVisible(false);
        Assert.False(worker.isVisible());
        Assert.False(worker.transform.Find("image").GetComponent<SpriteRenderer>().enabled);
        Assert.False(fast.isPlaying);
        // Turning smoke on while hidden activates its object but leaves it stopped, even though
        // smoke.Play() ran before hiding.
        worker.setEffectByName("smoke", true);
        Assert.True(smoke.gameObject.activeSelf);
        Assert.False(smoke.isPlaying);

        // Showing the walker again restarts fast_particle.
        worker.setVisible(true);
        Assert.True(worker.isVisible());
        Assert.True(fast.isPlaying);
        worker.setEffectByName("smoke", false);
        Assert.False(smoke.gameObject.activeSelf);
    }

    [Fact]
    public void TowersShootEnemiesAndScareWorkers()
    {
        Point[] road = Road(3);
        CEnemy enemy = Walker<CEnemy>(road[0]);
        // The radar box is 3 by 1 around road[1], spanning x = -0.5 to 2.5, so it covers the enemy
        // standing at road[0].
        Tower tower = Tower(new Bounds(road[1].position, new Vector3(3f, 1f, 0f)), true);
        Play(1f);
        Assert.Equal(2f, enemy.health);
        // With the tower disabled, 3 s pass with no change to health.
        tower.enable(false);
        Play(3f);
        Assert.Equal(2f, enemy.health);
        tower.enable(true);
        Play(3f);
        // UnityEngine.Object converts to false once destroyed, so this asserts the enemy was
        // killed after firing resumed.
        Assert.False((bool)enemy);

        CWorker worker = Walker<CWorker>(road[0]);
        CUniversalObject building = Building(road[2], 0.5f);
        // An anti-worker tower, its private anti_enemy field set to false, whose 1 by 1 radar
        // covers the building at road[2].
        Tower(new Bounds(road[2].position, new Vector3(1f, 1f, 0f)), false);
        Play(0.25f);
        worker.addTarget(building);
        // 6 s is enough to walk to x = 2 and back to x = 0; the worker is expected to drop its
        // target and return home once inside the radar.
        Play(6f);
        Assert.Null(worker.getTarget());
        Assert.True(worker.isInHome());
    }

    [Fact]
    public void TowerTurnedOffAndOnKeepsOneFiringLoop()
    {
        Point[] road = Road(2);
        CEnemy enemy = Walker<CEnemy>(road[0]);
        // With 100 health the enemy survives, so the number of hits can be read from its health.
        enemy.health = 100f;
        Tower tower = Tower(new Bounds(road[0].position, new Vector3(3f, 1f, 0f)), true);
        // Turned off while the first bullet flies: that shot is dropped and the bullet hidden.
        Play(0.5f);
        tower.enable(false);
        Assert.False(tower.bullet.GetComponent<SpriteRenderer>().enabled);
        tower.enable(true);
        // One loop: shots land at 1 s and 2.5 s, a shot every 1.5 s.
        Play(3f);
        // Two hits take 100 to 98. A second firing loop running alongside would land more hits in
        // those 3 s and lower health further.
        Assert.Equal(98f, enemy.health);
    }

    [Fact]
    public void ShieldedWorkersAreNotShot()
    {
        Point[] road = Road(3);
        CWorker worker = Walker<CWorker>(road[0]);
        WorkerShieldController shields = Make<WorkerShieldController>("shields", new Vector3());
        Play(0.5f);
        // Enabling through the controller switches on the WorkerShield of the worker already in
        // the scene.
        shields.enableShields(true);
        Assert.True(worker.GetComponent<WorkerShield>().shield_enabled);

        CUniversalObject building = Building(road[2], 0.5f);
        Tower(new Bounds(road[2].position, new Vector3(1f, 1f, 0f)), false);
        worker.addTarget(building);
        // Under the same kind of anti-worker tower, the shielded worker still holds the building
        // as its target after 5 s and is the building's first worker.
        Play(5f);
        Assert.Same(building, worker.getTarget());
        Assert.Same(worker, building.getFirstWorker());
    }

    [Fact]
    public void BuildingTurnsDeliveredGoodsIntoResources()
    {
        Point[] road = Road(3);
        // The same wood sprite keys the carrier's bag, the building's resource and the level's
        // resources.
        Sprite wood = new Sprite { name = "wood" };
        CWorker builder = Walker<CWorker>(road[0]);
        CWorker carrier = Walker<CWorker>(road[0]);
        CUniversalObject helper = Building(road[2], 0.5f);
        // The resource building sits at road[1] and its helper at road[2]; goods are delivered to
        // the helper.
        YankeeBuilding yankee = Building(road[1], 0.5f).gameObject.AddComponent<YankeeBuilding>();
        // The slider is expected to show while goods are processed and to hide when processing
        // ends.
        Slider slider = Make<Slider>("queue_timing", road[1].position, yankee.transform);
        yankee.resource = wood;
        yankee.helper_object = helper;
        yankee.work_animations = new List<Animator> { Make<Animator>("wheel", road[1].position) };
        yankee.button_image = Make<Image>("button", new Vector3());
        yankee.button_marker = Make<Image>("marker", new Vector3());
        Play(0.25f);

        // The first press sends a worker into the building. The marker shows at once; after 2 s
        // builder is hidden inside, the marker is off and the wheel animator is in its active
        // state.
        yankee.buttonPress();
        Assert.True(yankee.button_marker.enabled);
        Play(2f);
        Assert.False(builder.isVisible());
        Assert.False(yankee.button_marker.enabled);
        Assert.True(yankee.work_animations[0].GetCurrentAnimatorStateInfo(0).IsName("active"));

        // With 10 wood in its bag and GoBackWithBag playing, the carrier is expected to reach the
        // helper building within 3 s.
        carrier.GetComponent<Animator>().Play("GoBackWithBag");
        carrier.bag.Add(wood, 10);
        Play(3f);
        Assert.Same(carrier, helper.getFirstWorker());
        // Queueing takes the goods out of the carrier's bag.
        yankee.addProductToQueue();
        Assert.False(carrier.is_bag);
        Play(2f);
        Assert.True(slider.gameObject.activeSelf);
        // At 2 s the slider reads 0.5, which fits about 4 s of processing. By 4.5 s the slider is
        // hidden, and the 10 wood delivered show as 15 in the level's resources.
        Assert.Equal(0.5f, slider.value, 3);
        Play(2.5f);
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(15, CLevelController.Instance.resources[wood]);

        // A second press releases the building: builder is shown, has no target and walks home,
        // and the button turns grey (160, 160, 160, 255).
        yankee.buttonPress();
        Assert.True(builder.isVisible());
        Assert.Null(builder.getTarget());
        Assert.Equal(CommonIncludes.ConvertColor(160, 160, 160, 255), yankee.button_image.color);
        Play(2f);
        Assert.True(builder.isInHome());
    }
}
