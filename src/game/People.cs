/*
 * Moves a character along waypoint paths from CWaypoins, with at most one move coroutine
 * referenced in lastMove. Each move request builds a new road, stops the previous coroutine and
 * starts move(), which asks getNextTarget for the next point in follow, random or road mode and
 * then interpolates toward it in moveDirectlyTo. Time left over at the end of one segment carries
 * into the next through startShift. The z coordinate is set from y scaled by angle, so depth
 * follows screen height. Subclasses react through the virtual hooks for direction, road
 * properties, arrival and problems on the road.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
    public class People : MonoBehaviour
    {

        protected People peopleTarget;
        public float speed = 0.03f;

        public Point lastRoadPoint { get; private set; }
        public Point nextRoadPoint { get; private set; }
        public bool isMoving { get; private set; }
        public bool isForceStop { get; private set; }
        public bool isArrived { get; private set; }
        public Point homePoint { get; protected set; }

        /// <summary>
        /// Multiplier applied to y to derive z, shared by every instance.
        /// </summary>
        static float angle = 1f / Mathf.Tan(0.6230826f);

        private const string ParticleSystemName = "fast_particle";
        private const string MainName = "image";

        private float maxUpdateTimer = 0.02f;
        private float updateTimer;

        private bool isActivRoadProperty = false;

        private List<Renderer> AllRenderer = new List<Renderer>();
        private List<Point> road = new List<Point>();
        /// <summary>
        /// -1 means no road point has been taken yet; NextTargetRoad increments before reading, so
        /// the first target is road[0].
        /// </summary>
        private int currentRoadIndex = -1;

        [System.NonSerialized]
        protected bool isIgnoreColliders = false;

        private bool isRandomMove = false;
        private CUniversalObject currentProblemObject;

        private Coroutine lastRotationCoroutine;
        
        protected void Start()
        {
            isMoving = false;
            isForceStop = false;
            isArrived = true;

            setHomePoint(transform.position);

            Transform mainChild = transform.Find(MainName); 

            AllRenderer.AddRange(mainChild.GetComponentsInChildren<Renderer>());
            Renderer mainRenderer = mainChild.GetComponent<Renderer>();

            if (mainRenderer)
                AllRenderer.Add(mainRenderer);
        }

        public void setHomePoint(Vector3 _new_point_offset)
        {
            homePoint = CWaypoins.Instance.getNearPoint(_new_point_offset);
            lastRoadPoint = homePoint;
            setCurrentPosition(homePoint.position);
        }

        protected virtual void Update()
        {
            
        }

        public void setCurrentPosition(Vector3 _position)
        {
            // This overload replaces z, while the Point overload below adds to the point's own z.
            _position.z = _position.y * angle;
            transform.position = _position;
        }

        public void setCurrentPosition(Point point)
        {
            Vector3 _position = point.position;
            _position.z += _position.y * angle;
            transform.position = _position;
        }

        Coroutine lastMove;
        private float startShift;
        
        private System.Collections.IEnumerator move()
        {
            startMoving();

            // The yield lets the caller finish setting fields such as peopleTarget or isRandomMove
            // before the first target is chosen.
            yield return null;
            
            for ( ; ; )
            {
                Vector3 nextTarget = getNextTarget();
                if (isArrived)
                    yield break;

                nextDirection(nextTarget);

                // A road property is applied when leaving a point that has one toward a different
                // point that also has one; the value used is the property of the point being left.
                if (lastRoadPoint != null && lastRoadPoint.property.Length > 0 && lastRoadPoint != nextRoadPoint)
                {
                    isActivRoadProperty = nextRoadPoint.property.Length > 0;
                    if (isActivRoadProperty)
                    {
                        Debug.Log("l " + lastRoadPoint + " n " + nextRoadPoint);
                        setRoadProperty(lastRoadPoint.property);
                    }
                }

                Vector3 delta = nextTarget - transform.position;
                delta.z = delta.y * angle;
                float length = delta.magnitude;
                
                // A zero-length segment goes straight to the next target without yielding a frame.
                if (length <= float.Epsilon)
                    continue;

                // moveTime is distance over speed in seconds; at speed 0.03 a 0.3-unit segment
                // takes 10 seconds.
                float moveTime = length / speed;
                yield return moveDirectlyTo(nextTarget, moveTime);

            }
        }

        /// <summary>
        /// Position is a Lerp from target back to start by the fraction of time remaining, so 1 is
        /// the start and 0 the target. startShift is time overshot in the previous segment: with
        /// allTime 1 and startShift 0.25 the move begins a quarter of the way along, and a shift at
        /// least as long as the whole segment jumps to the target and keeps the rest.
        /// </summary>
        IEnumerator moveDirectlyTo(Vector3 targetPos, float moveTime)
        {
            Vector3 startPos = transform.position;
            float allTime = moveTime;

            if (moveTime <= startShift)
            {
                startShift -= moveTime;
                transform.position = targetPos;
                yield break;
            }
            

            moveTime -= startShift;
            transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);


            yield return null;
            while (moveTime > Time.deltaTime)
            {
                if (!isIgnoreColliders)
                    searchColliders();

                moveTime -= Time.deltaTime;
          
                transform.position = Vector3.Lerp(targetPos, startPos, moveTime / allTime);
                
                // Holds the position while paused or force-stopped, checking each frame whether
                // the current problem object's place is no longer dangerous so problemIsSolved can
                // resume the move.
                do
                {
                    if (currentProblemObject && !currentProblemObject.placePos.isDanger)
                        problemIsSolved();

                    yield return null;
                } while (isForceStop || !isMoving);
            }
            transform.position = targetPos;
            // The part of the last frame not needed to finish carries over, e.g. a 0.016 s frame
            // with 0.006 s left gives 0.01 s for the next segment.
            startShift = Time.deltaTime - moveTime;
        }

        private void startMoving()
        {
            currentRoadIndex = -1;
            isMoving = true;
            isArrived = false;
            peopleTarget = null;
            isRandomMove = false;
            startShift = 0;

            // If the new road begins with the segment already being walked (last is road[0] and
            // next is road[1]), or last and next are the same point, the index advances to 0 and
            // lastRoadPoint becomes road[1], so the next NextTargetRoad returns road[1] instead of
            // walking back to road[0].
            if (!isActivRoadProperty && road.Count > 1)
            {
                if (lastRoadPoint == road[0] && nextRoadPoint == road[1] || lastRoadPoint == nextRoadPoint)
                {
                    currentRoadIndex++;
                    lastRoadPoint = road[1];
                }
            }
        }
        
        protected virtual void SwapDirection()
        {
			
        }


        /// <summary>
        /// Follow mode takes priority over random mode, and random mode over plain road walking.
        /// </summary>
        private Vector3 getNextTarget()
        {
            Vector3 target = new Vector3();

            if (peopleTarget != null)
            {
                target = NextTargetFollow();
            }
            else if (isRandomMove)
            {
                target = NextTargetRandom();
            }
            else
            {
                target = NextTargetRoad();
            }
            target.z += target.y * angle;

            // Recurses until a target differs from the current position, but not once arrived.
            if (target == transform.position && !isArrived)
                return getNextTarget();

            return target;
        }

        protected virtual void setRoadProperty(string property) { }

        /// <summary>
        /// Past the end of road the character stops, clears its problem object and follow target,
        /// calls Arrived and returns its own position, which getNextTarget returns as is because
        /// isArrived is now set. Otherwise lastRoadPoint becomes the previous road point from the
        /// third point on; for the first two it takes the old nextRoadPoint.
        /// </summary>
        private Vector3 NextTargetRoad()
        {
            currentRoadIndex++;
            if (currentRoadIndex >= road.Count)
            {
                isMoving = false;
                isArrived = true;

                currentProblemObject = null;
                peopleTarget = null;
                Arrived();

                if (isInHome())
                {
                    lastRoadPoint = homePoint;
                }


                return transform.position;
            }
            else {
                if (currentRoadIndex > 1)
                    lastRoadPoint = road[currentRoadIndex - 1];
                else
                    lastRoadPoint = nextRoadPoint;

                nextRoadPoint = road[currentRoadIndex];
                return road[currentRoadIndex].position;
            }
        }

        private Vector3 NextTargetRandom()
        {
            // In random mode road holds one element, the current point, replaced at each step by a
            // random safe child; with no safe child the walk ends on the current point.
            Point currentPoint = road[0];
            if (road[0] != null)
                lastRoadPoint = road[0];

            List<Point> safe_points = new List<Point>();
            for (int i = 0; i < currentPoint.childs.Count; i++)
            {
                if (!currentPoint.childs[i].isDanger)
                {
                    safe_points.Add(currentPoint.childs[i]);
                }
            }

            if (safe_points.Count == 0)
            {
                isMoving = false;
                isArrived = true;
                return currentPoint.position;
            }

            Point next_point = safe_points[Random.Range(0, safe_points.Count)];
            road[0] = next_point;
            nextRoadPoint = next_point;
            return next_point.position;
        }

        /// <summary>
        /// If getPath returns no points the method returns before touching the running coroutine.
        /// </summary>
        public void moveFromTo(Point from, Point to)
        {
            road.Clear();
            road = CWaypoins.Instance.getPath(from, to);
            if (road.Count == 0) return;
            StopCoroutine("move");
            StopCoroutine("moveDirectlyTo");
            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }

            lastMove = StartCoroutine(move());


        }

        /// <summary>
        /// The path starts from nextRoadPoint if it is safe, else from lastRoadPoint if safe, else
        /// from the point nearest the current position. A dangerous final point is dropped unless
        /// it is the only one, so the character stops short of it.
        /// </summary>
        public void moveTo(Point to)
        {
            road.Clear();

            if (nextRoadPoint != null && !nextRoadPoint.isDanger)
            {
                road = CWaypoins.Instance.getPath(nextRoadPoint, to);//Добавено чтобы путь строился из ближайшей точки
            } else
            {
                if (!lastRoadPoint.isDanger) {
                    road = CWaypoins.Instance.getPath(lastRoadPoint, to);//Добавено чтобы путь строился из ближайшей точки
                } else {
                    road = CWaypoins.Instance.getPath(transform.position, to);//Добавено чтобы путь строился из ближайшей точки
                }
            }

            if (road.Count == 0) return;
            int last_index = road.Count - 1;
            if (last_index > 0 && road[last_index].isDanger)
            {
                road.RemoveAt(last_index);
            }

            StopCoroutine("move");
            StopCoroutine("moveDirectlyTo");
            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }

            lastMove = StartCoroutine(move());


        }

        /// <summary>
        /// A positive index from isRoadDangerIndex cuts the path there, e.g. five points with index
        /// 3 keep points 0 to 2; 0 or less keeps the path whole. An empty path ends the move at
        /// once and still calls Arrived.
        /// </summary>
        public void moveMaxTo(Point to)
        {
            road = CWaypoins.Instance.getPath(lastRoadPoint, to);
            int dangerPoint = CWaypoins.Instance.isRoadDangerIndex(road);
            if (dangerPoint > 0)
            {
                road.RemoveRange(dangerPoint, road.Count - dangerPoint);
            }

            StopCoroutine("move");
            StopCoroutine("moveDirectlyTo");

            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }

            if (road.Count <= 0)
            {
                isMoving = false;
                isArrived = true;
                Arrived();
                
                return;
            }


            lastMove = StartCoroutine(move());


        }

        public virtual void nextDirection(Vector3 p_next_position, bool immediately = false) { }

        /// <summary>
        /// Aims at the target's current road point, or the point nearest its position when its
        /// index is outside its road.
        /// </summary>
        public void FollowTo(People _target)
        {
            int target_road_index = _target.currentRoadIndex;
            Point target = null;

            if (target_road_index >= 0 && target_road_index < _target.road.Count)
            {
                target = _target.road[target_road_index];
            }
            else {
                target = CWaypoins.Instance.getNearPoint(_target.transform.position);
            }

            road = CWaypoins.Instance.getPath(lastRoadPoint, target);//Добавено чтобы путь строился из ближайшей точки

            StopCoroutine("move");
            StopCoroutine("moveDirectlyTo");

            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }
            lastMove = StartCoroutine(move());
            // As with isRandomMove in RandomMove, this is assigned after StartCoroutine because
            // startMoving resets it.
            peopleTarget = _target;
        }

        /// <summary>
        /// When the own road is used up it is rebuilt from the current position toward the target's
        /// current road point; if this character already stands on that same point, it aims at the
        /// point before it, so it stays one point behind. If the target's index is outside its
        /// road, NextTargetRoad ends the move.
        /// </summary>
        private Vector3 NextTargetFollow()
        {
            if (currentRoadIndex + 1 >= road.Count)
            {
                int target_road_index = peopleTarget.currentRoadIndex;
                Point to;

                if (target_road_index >= 0 && target_road_index < peopleTarget.road.Count)
                {
                    if (currentRoadIndex >= 0 && road[currentRoadIndex] == peopleTarget.road[target_road_index] && target_road_index != 0)
                    {
                        to = peopleTarget.road[target_road_index - 1];
                    }
                    else {
                        to = peopleTarget.road[target_road_index];
                    }

                    road.Clear();

                    road = CWaypoins.Instance.getPath(transform.position, to);//Добавено чтобы путь строился из ближайшей точки
                    currentRoadIndex = -1;


                }
            }

            return NextTargetRoad();

        }

        protected void RandomMove()
        {
            road.Clear();
            road.Add(lastRoadPoint);
            StopCoroutine("move");
            StopCoroutine("moveDirectlyTo");

            if (lastMove != null)
            {
                StopCoroutine(lastMove);
            }
            lastMove = StartCoroutine(move());

            // Set after the coroutine starts, as startMoving clears it; move() reads it only after
            // its first yield.
            isRandomMove = true;
        }

        public virtual void setVisible(bool b)
        {
            foreach (Renderer rend in AllRenderer)
            {
                rend.enabled = b;
            }

            Transform fast_particle = transform.Find(ParticleSystemName);

            if (fast_particle)
            {
                ParticleSystem pt = fast_particle.GetComponent<ParticleSystem>();
                if (b)
                {
                    pt.Play();
                }
                else
                {
                    pt.Stop();
                }
            }
        }

        /// <summary>
        /// Reads only the first renderer, so Start must have found at least one.
        /// </summary>
        public bool isVisible()
        {
            return AllRenderer[0].enabled;
        }

        public void setEffectByName(string _name, bool b)
        {
            Transform effectObject = transform.Find(_name);

            if (!effectObject) return;

            effectObject.gameObject.SetActive(b);

            // While the character is hidden the effect's particle system is stopped right after
            // being activated.
            if(!isVisible())
            effectObject.GetComponent<ParticleSystem>().Stop();
        }

        /// <summary>
        /// Pausing only clears isMoving, which the wait loop in moveDirectlyTo holds on. Resuming
        /// steps the index back one so NextTargetRoad reads the same road point again, refreshing
        /// lastRoadPoint and nextRoadPoint and turning toward it through nextDirection.
        /// </summary>
        public void pauseMove(bool b)
        {
            if (isArrived) return;
            isMoving = !b;

            if (isMoving)
            {
                currentRoadIndex--;
                Vector3 target = NextTargetRoad();

                nextDirection(target, false);

            }
        }

        public void goHome()
        {
            moveTo(homePoint);
            Debug.Log("Worker go home");
        }

        public bool isInHome()
        {
            Vector3 delta = transform.position - homePoint.position;
            delta.z = 0;

            // Ignores z; a squared distance under 0.01 means within 0.1 units of home.
            return delta.sqrMagnitude < 0.01f;
        }

        protected virtual void Arrived() { }


        /// <summary>
        /// Scans road from the current index up to the second-to-last point and checks only the
        /// first dangerous one; entering its collider zone with a new object raises problemOnRoad.
        /// When no dangerous point remains, the problem object is cleared; when one exists but is
        /// not entered, it is kept.
        /// </summary>
        void searchColliders()
        {
            if (road.Count == 0 || currentRoadIndex < 0 || currentRoadIndex >= road.Count) return;


            for (int i = currentRoadIndex; i < road.Count - 1; i++)
            {
                if (!road[i].isDanger) continue;

                CUniversalObject localUObject = CLevelController.Instance.getObjectByPlacePos(road[i]);

                if (localUObject.pointInObjectColliderZone(transform.position) && localUObject != currentProblemObject)
                {
                    currentProblemObject = localUObject;
                    problemOnRoad(currentProblemObject);
                    
                }

                return;

            }

            currentProblemObject = null;
        }

        protected virtual void problemOnRoad(CUniversalObject problem)
        {
            print("PEOPLE IN PROBLEM ZONE!!!!!!");
        }

        /// <summary>
        /// Clears the problem object and resumes movement through pauseMove(false).
        /// </summary>
        protected virtual void problemIsSolved()
        {
            print("PROBLEM IS SOLVED!!!!!!");
            currentProblemObject = null;
            pauseMove(false);
        }

        /// <summary>
        /// While true, moveDirectlyTo holds the character in place each frame.
        /// </summary>
        public void ForceStop(bool isStop)
        {
            isForceStop = isStop;
        }
    }

}
