/*
 * Shoots at characters inside the radar's collider bounds, which Start stores once before
 * disabling that collider. Start chooses enemies or workers as the target kind, and fire() loops:
 * find a target, fly the bullet sprite to it over 0.5 seconds, then scare a worker or damage an
 * enemy and wait fire_cooldown; with no target it waits wait_radar_cooldown and looks again.
 * enable starts or stops this loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	public class Tower : MonoBehaviour
	{
		public GameObject bullet;
		public GameObject radar;
		[SerializeField]
		private bool anti_enemy = true;
		[SerializeField]
		private bool tower_enabled = true;
		public float fire_cooldown = 1f;
		public float damage = 1f;
		/// <summary>
		/// Delay before searching again when the radar finds no target.
		/// </summary>
		private float wait_radar_cooldown = 0.5f;

		private Vector3 start_bullet_position;
		private Bounds radar_zone;

		private delegate People search_delegate();
		private search_delegate searchTarget;
		private Coroutine fire_coroutine;

		void Start ()
		{
            bullet.GetComponent<SpriteRenderer>().enabled = false;
			start_bullet_position = bullet.transform.position;
			radar_zone = radar.GetComponent<Collider2D>().bounds;
			radar.GetComponent<Collider2D>().enabled = false;


			if(anti_enemy)
			{
				searchTarget = searchEnemyTarget;
			}else{
				searchTarget = searchWorkerTarget;
			}

			if(tower_enabled)
			{
				fire_coroutine = StartCoroutine(fire());
			}

            
		}

		public void enable(bool b)
		{
			if(tower_enabled == b)
				return;

			tower_enabled = b;

			if(tower_enabled)
			{
				fire_coroutine = StartCoroutine(fire());
			}else{
				// The running loop is stopped, so turning the tower on again starts only one.
				StopCoroutine(fire_coroutine);
				bullet.GetComponent<SpriteRenderer>().enabled = false;
			}
		}

		IEnumerator fire()
		{
			while(tower_enabled)
			{
				
				People target = searchTarget();
				if(target != null)
				{
					bullet.transform.position = start_bullet_position;
					bullet.GetComponent<SpriteRenderer>().enabled = true;

					float elapsed_time = 0.0f;
					float fly_timer = 0.5f;
					while(elapsed_time < fly_timer)
					{
						elapsed_time += Time.deltaTime;
                        Vector3 target_position = target.transform.position;
                        // The target's position is read each frame, so the bullet follows a moving
                        // target and lands on it when elapsed_time reaches fly_timer.
                        bullet.transform.position = Vector3.Lerp(start_bullet_position, target_position, (elapsed_time / fly_timer));
                        yield return new WaitForEndOfFrame();
					}

					if(target.GetComponent<CWorker>())
					{
						target.GetComponent<CWorker>().ScareMe(null);
					}else if(target.GetComponent<CEnemy>())
					{
						target.GetComponent<CEnemy>().HitEnemy(damage);
					}

					bullet.GetComponent<SpriteRenderer>().enabled = false;
					yield return new WaitForSeconds(fire_cooldown);
				}else{
					
					yield return new WaitForSeconds(wait_radar_cooldown);
				}
			}

		}


		People searchWorkerTarget()
		{
			List<CWorker> targets = CUnitController.Instance.getWorkersInZone(radar_zone, true);
			// Workers whose WorkerShield is on are removed, so shielded workers are never chosen;
			// the first remaining one is the target.
			targets.RemoveAll(item => item.GetComponent<WorkerShield>() && item.GetComponent<WorkerShield>().shield_enabled);
            return (targets.Count > 0) ? targets[0] : null;
		}

		People searchEnemyTarget()
		{
			List<CEnemy> targets = EnemyBase.GetEnemiesInZone(radar_zone);
			return (targets.Count > 0) ? targets[0] : null;
		}
	}
}
