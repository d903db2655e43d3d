using UnityEngine;

namespace game
{
    /// <summary>
    /// Walker that wanders over safe points until towers bring its health to 0.
    /// </summary>
    public class CEnemy : People
    {
        public float health = 3f;

        new void Start()
        {
            base.Start();
            RandomMove();
        }

        public void HitEnemy(float damage)
        {
            health -= damage;
            if (health <= 0)
                Destroy(gameObject);
        }
    }
}
