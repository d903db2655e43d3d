using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public static class EnemyBase
    {
        /// <summary>
        /// Live enemies inside the zone by x and y.
        /// </summary>
        public static List<CEnemy> GetEnemiesInZone(Bounds zone)
        {
            List<CEnemy> enemies = new List<CEnemy>(Object.FindObjectsOfType<CEnemy>());
            return enemies.FindAll(e => zone.Contains(new Vector3(e.transform.position.x, e.transform.position.y, zone.center.z)));
        }
    }
}
